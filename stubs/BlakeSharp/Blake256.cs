// Stand-in for the NuGet package "BlakeSharp", which is not served here.
// BLAKE-256 (the SHA-3 finalist BLAKE: 32-bit words, 14 rounds, 256-bit output,
// salt zero) written from its published specification: Aumasson, Henzen, Meier,
// Phan, "SHA-3 proposal BLAKE" (final round version).

using System;
using System.Security.Cryptography;

namespace BlakeSharp
{
    /// <summary>
    /// Computes the BLAKE-256 hash of its input (salt zero).
    /// </summary>
    public sealed class Blake256 : HashAlgorithm
    {
        /// <summary>Initial chain value: the SHA-256 IV.</summary>
        private static readonly uint[] IV =
        {
            0x6A09E667, 0xBB67AE85, 0x3C6EF372, 0xA54FF53A,
            0x510E527F, 0x9B05688C, 0x1F83D9AB, 0x5BE0CD19,
        };

        /// <summary>The sixteen constants: leading digits of pi.</summary>
        private static readonly uint[] C =
        {
            0x243F6A88, 0x85A308D3, 0x13198A2E, 0x03707344,
            0xA4093822, 0x299F31D0, 0x082EFA98, 0xEC4E6C89,
            0x452821E6, 0x38D01377, 0xBE5466CF, 0x34E90C6C,
            0xC0AC29B7, 0xC97C50DD, 0x3F84D5B5, 0xB5470917,
        };

        /// <summary>The ten message permutations; round r uses Sigma[r % 10].</summary>
        private static readonly int[,] Sigma =
        {
            { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 },
            { 14, 10, 4, 8, 9, 15, 13, 6, 1, 12, 0, 2, 11, 7, 5, 3 },
            { 11, 8, 12, 0, 5, 2, 15, 13, 10, 14, 3, 6, 7, 1, 9, 4 },
            { 7, 9, 3, 1, 13, 12, 11, 14, 2, 6, 5, 10, 4, 0, 15, 8 },
            { 9, 0, 5, 7, 2, 4, 10, 15, 14, 1, 11, 12, 6, 8, 3, 13 },
            { 2, 12, 6, 10, 0, 11, 8, 3, 4, 13, 7, 5, 15, 14, 1, 9 },
            { 12, 5, 1, 15, 14, 13, 4, 10, 0, 7, 6, 3, 9, 2, 8, 11 },
            { 13, 11, 7, 14, 12, 1, 3, 9, 5, 0, 15, 4, 8, 6, 2, 10 },
            { 6, 15, 14, 9, 11, 3, 0, 8, 12, 2, 13, 7, 1, 4, 10, 5 },
            { 10, 2, 8, 4, 7, 6, 1, 5, 15, 11, 9, 14, 3, 12, 13, 0 },
        };

        private const int Rounds = 14;

        private readonly uint[] h = new uint[8];
        private readonly uint[] m = new uint[16];
        private readonly uint[] v = new uint[16];
        private readonly byte[] buffer = new byte[64];
        private int bufferLength;
        private ulong bitCount;

        /// <summary>
        /// Creates a BLAKE-256 hash algorithm instance.
        /// </summary>
        public Blake256()
        {
            HashSizeValue = 256;
            Initialize();
        }

        /// <summary>
        /// Resets the chain value, the buffer and the bit counter.
        /// </summary>
        public override void Initialize()
        {
            Array.Copy(IV, h, 8);
            Array.Clear(buffer, 0, buffer.Length);
            bufferLength = 0;
            bitCount = 0;
        }

        /// <summary>
        /// Buffers the input and compresses each full 64-byte block. A full block
        /// is never the last one, since padding always follows it.
        /// </summary>
        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            while (cbSize > 0)
            {
                int n = Math.Min(64 - bufferLength, cbSize);
                Buffer.BlockCopy(array, ibStart, buffer, bufferLength, n);
                bufferLength += n;
                ibStart += n;
                cbSize -= n;
                if (bufferLength == 64)
                {
                    bitCount += 512;
                    Compress(bitCount);
                    bufferLength = 0;
                }
            }
        }

        /// <summary>
        /// Pads the message (0x80 ... 0x01, then the 64-bit big-endian bit length)
        /// and returns the final chain value as 32 big-endian bytes.
        /// </summary>
        protected override byte[] HashFinal()
        {
            ulong total = bitCount + (ulong)bufferLength * 8;
            buffer[bufferLength] = 0x80;
            Array.Clear(buffer, bufferLength + 1, 63 - bufferLength);
            if (bufferLength > 55)
            {
                // No room for the length: finish this block, then one of padding only.
                Compress(total);
                Array.Clear(buffer, 0, 64);
                bufferLength = 0;
            }

            buffer[55] |= 0x01;
            for (int i = 0; i < 8; i++)
            {
                buffer[56 + i] = (byte)(total >> (56 - 8 * i));
            }

            // The counter is 0 for a block that holds no message bits.
            Compress(bufferLength == 0 ? 0UL : total);

            byte[] result = new byte[32];
            for (int i = 0; i < 8; i++)
            {
                result[4 * i] = (byte)(h[i] >> 24);
                result[4 * i + 1] = (byte)(h[i] >> 16);
                result[4 * i + 2] = (byte)(h[i] >> 8);
                result[4 * i + 3] = (byte)h[i];
            }

            return result;
        }

        /// <summary>
        /// Compresses the 64-byte buffer into the chain value, with counter t (in bits).
        /// </summary>
        private void Compress(ulong t)
        {
            for (int i = 0; i < 16; i++)
            {
                m[i] = (uint)(buffer[4 * i] << 24 | buffer[4 * i + 1] << 16 | buffer[4 * i + 2] << 8 | buffer[4 * i + 3]);
            }

            Array.Copy(h, v, 8);
            Array.Copy(C, 0, v, 8, 4); // salt is zero
            v[12] = (uint)t ^ C[4];
            v[13] = (uint)t ^ C[5];
            v[14] = (uint)(t >> 32) ^ C[6];
            v[15] = (uint)(t >> 32) ^ C[7];

            for (int r = 0; r < Rounds; r++)
            {
                int s = r % 10;
                G(s, 0, 0, 4, 8, 12);
                G(s, 1, 1, 5, 9, 13);
                G(s, 2, 2, 6, 10, 14);
                G(s, 3, 3, 7, 11, 15);
                G(s, 4, 0, 5, 10, 15);
                G(s, 5, 1, 6, 11, 12);
                G(s, 6, 2, 7, 8, 13);
                G(s, 7, 3, 4, 9, 14);
            }

            for (int i = 0; i < 8; i++)
            {
                h[i] ^= v[i] ^ v[i + 8]; // salt is zero
            }
        }

        /// <summary>
        /// The G function number i of a round using permutation s, on state words a, b, c, d.
        /// </summary>
        private void G(int s, int i, int a, int b, int c, int d)
        {
            int x = Sigma[s, 2 * i];
            int y = Sigma[s, 2 * i + 1];
            v[a] += v[b] + (m[x] ^ C[y]);
            v[d] = Rotr(v[d] ^ v[a], 16);
            v[c] += v[d];
            v[b] = Rotr(v[b] ^ v[c], 12);
            v[a] += v[b] + (m[y] ^ C[x]);
            v[d] = Rotr(v[d] ^ v[a], 8);
            v[c] += v[d];
            v[b] = Rotr(v[b] ^ v[c], 7);
        }

        private static uint Rotr(uint x, int n)
        {
            return (x >> n) | (x << (32 - n));
        }
    }
}
