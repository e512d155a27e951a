/*
 * Hashes strings with BLAKE-256 from BlakeSharp and renders the 32-byte digest as 64 uppercase hex
 * characters; the salted overload only concatenates input and salt before hashing.
 */
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using BlakeSharp;

namespace Licensing.Helpers
{
	public static class BlakeHash
	{
		/// <summary>
		/// Compute byte[] hash using the BlakeSharp library and convert to string as a "%02X" format
		/// </summary>
		/// <param name="input">input string</param>
		/// <returns></returns>
		public static string GetBlakeHashString(string input)
		{
			byte[] blakeHash;
			using (var blake = new Blake256())
			{
				// Encoding.Default depends on the machine's code page, so non-ASCII input can hash
				// differently on differently configured machines.
				var inputBytes = Encoding.Default.GetBytes(input);
				blakeHash = blake.ComputeHash(inputBytes);
			}

			return ByteArrayToHexString(blakeHash);
		}

		/// <summary>
		/// Compute byte[] hash using the BlakeSharp library and convert to string as a "%02X" format
		/// </summary>
		/// <param name="input">input string</param>
		/// <returns></returns>
		public static string GetBlakeHashString(string input, string salt)
		{
			return GetBlakeHashString(input + salt);
		}

		/// <summary>
		/// Null gives null and an empty array gives an empty string; each byte becomes two digits,
		/// high nibble first, e.g. 0x3C gives "3C" because 3 maps to '0'+3 and 12 maps to 'A'+2.
		/// </summary>
		private static string ByteArrayToHexString(byte[] pbArray)
		{
			if (pbArray == null) return null;

			int iLength = pbArray.Length;
			if (iLength == 0) return string.Empty;

			StringBuilder sb = new StringBuilder();
			byte bHi, bLo;
			for (int i = 0; i < iLength; ++i)
			{
				byte bCur = pbArray[i];

				bHi = bCur;
				bHi >>= 4;
				bLo = (byte)(bCur & 0xF);

				if (bHi >= 10) sb.Append((char)((byte)'A' + bHi - 10));
				else sb.Append((char)((byte)'0' + bHi));
				if (bLo >= 10) sb.Append((char)((byte)'A' + bLo - 10));
				else sb.Append((char)((byte)'0' + bLo));
			}

			return sb.ToString();
		}
	}
}
