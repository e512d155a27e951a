using System;

namespace Licensing.Extensions
{
	public static class ShuffleExtensions
	{
		public static string Shuffle(this string code, int key)
		{
			var newCode = "";
			foreach (char c in code)
			{
				newCode = newCode.Insert(0, new string(c, 1));
			}

			return ReturnSubstraction(newCode, key);
		}
		public static string DeShuffle(this string code, int key)
		{
			var unShuffled = ReturnSubstraction(code, key, true);
			var newCode = "";
			foreach (char c in unShuffled)
			{
				newCode = newCode.Insert(0, new string(c, 1));
			}

			return newCode;
		}

		private static string ReturnSubstraction(string code, int key, bool reverse = false)
		{
			int i = 0,
				j = key;

			string x = code,
				y = string.Empty;

			while (i < code.Length)
			{
				if (j == i)
				{
					j = j + key;
					continue;
				}

				int fixIndex = (int)Math.Ceiling((1.0 * code.Length / key) * j);
				if ((j - fixIndex) > i)//This fix is required in order to skip the ones that are not swapped properly
				{
					j++;
					continue;
				}

				char charI = x[i];
				char charJ = x[j];

				var ICharIndex = i;
				var JCharIndex = j;
				if (!reverse)
				{
					ICharIndex = j;
					JCharIndex = i;
				}

				y = y.Insert(ICharIndex, new string(charI, 1));
				y = y.Insert(JCharIndex, new string(charJ, 1));

				i++;
				j = (key * (i + 1));
			}

			return y;
		}

	}
}
