/*
 * Scrambles and restores a string's character order with a seeded Fisher-Yates shuffle, so anyone
 * with the same integer key can undo it. GetShuffleExchanges makes the swap list that Shuffle and
 * DeShuffle both replay.
 */
using System;
using System.Linq;

namespace Licensing.Extensions
{
    public static class ShuffleExtensions
    {
        /// <summary>
        /// Entry k holds the swap target for position size-1-k, drawn from [0, size-1-k]. Example:
        /// size 3 gives two entries, one in [0,2] and one in [0,1]. Size 0 makes the array length
        /// negative, so the call throws.
        /// </summary>
        public static int[] GetShuffleExchanges(int size, int key)
        {
            var exchanges = new int[size - 1];
            var randomValue = new Random(key);

            for (int i = size - 1; i > 0; i--)
            {
                int n = randomValue.Next(i + 1);
                exchanges[size - 1 - i] = n;
            }
            return exchanges;
        }

        /// <summary>
        /// Swaps from the last position downward. Each index i swaps with the stored target for i.
        /// </summary>
        public static string Shuffle(this string toShuffle, int key)
        {
            int size = toShuffle.Length;
            char[] chars = toShuffle.ToArray();

            var exchanges = GetShuffleExchanges(size, key);
            for (int i = size - 1; i > 0; i--)
            {
                int n = exchanges[size - 1 - i];
                char tmp = chars[i];
                chars[i] = chars[n];
                chars[n] = tmp;
            }
            return new string(chars);
        }

        /// <summary>
        /// Replays the same swaps in reverse order, from i = 1 upward, so each swap undoes its
        /// counterpart in Shuffle.
        /// </summary>
        public static string DeShuffle(this string shuffled, int key)
        {
            int size = shuffled.Length;
            char[] chars = shuffled.ToArray();

            var exchanges = GetShuffleExchanges(size, key);
            for (int i = 1; i < size; i++)
            {
                int n = exchanges[size - i - 1];
                char tmp = chars[i];
                chars[i] = chars[n];
                chars[n] = tmp;
            }
            return new string(chars);
        }
    }
}
