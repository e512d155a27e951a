/*
 * Describes one numeric license value and where it sits in a code, as a slice of the registration
 * hash and a slice of the uninstall hash. SetXorSubHash produces the encoded slice that License
 * writes into the code, and DecryptCode reverses it using the same positions.
 */
using Licensing.Helpers;
using System;
using System.Globalization;
using VALRELIO.Contracts.Resources;

namespace Licensing.Model
{
	public abstract class LicenseProperty
	{
		public abstract string Value { get; set; }

		public LicensePropertyNames Name { get; set; }
		public int HashStartIndex { get; set; }
		public int HashLength { get; set; }
		public int UninstallHashStartIndex { get; set; }
		public int UninstallHashLength { get; set; }
		public string XorSubHash { get; set; }

		public string SetXorSubHash(string fullHash, bool isForUninstall = false)
		{
			var length = HashLength;
			var startIndex = HashStartIndex;
			if (isForUninstall)
			{
				length = UninstallHashLength;
				HashStartIndex = UninstallHashStartIndex;
			}

			if (length % 2 != 0)
			{
				throw new InvalidOperationException("Hash Length Not Divisible By 2");
			}

			var subHash = fullHash.Substring(startIndex, length);
			// Value is parsed as a decimal number, not hex, and must fit in a uint or this throws.
			var value = uint.Parse(Value);
			if (!isForUninstall)
			{
				var firstHalf = subHash.Substring(startIndex, length / 2);
				var secondHalf = subHash.Substring(length / 2, length / 2);
				// Each half is XORed with the whole value and zero-padded; PadLeft only pads, so a
				// value needing more than length/2 hex digits widens the slice. For Wmt, halves
				// "1A2B" and "3C4D" with value 5 give "1A2E3C48".
				var firstXor = (uint.Parse(firstHalf, NumberStyles.HexNumber) ^ value).ToString("X").PadLeft(length / 2, '0');
				var secondXor = (uint.Parse(secondHalf, NumberStyles.HexNumber) ^ value).ToString("X").PadLeft(length / 2, '0');
				XorSubHash = firstXor + secondXor;
			}
			else
			{
				XorSubHash = (uint.Parse(subHash, NumberStyles.HexNumber) ^ value).ToString("X").PadLeft(length, '0');
			}

			return XorSubHash;
		}
	}

	public class WmtLicenseProperty : ExpiryLicenseProperty
	{
		public WmtLicenseProperty()
		{
			// Wmt occupies the first eight characters of a registration code and the first four of
			// an uninstall code; both constructors set the same layout.
			HashStartIndex = 0;
			HashLength = 8;
			UninstallHashStartIndex = 0;
			UninstallHashLength = 4;
		}

		public WmtLicenseProperty(DateTime expiryDate) : base(expiryDate)
		{
			HashStartIndex = 0;
			HashLength = 8;
			UninstallHashStartIndex = 0;
			UninstallHashLength = 4;
		}
	}


	public enum LicensePropertyNames
	{
		WmtExpiry,
		MciExpiry,
		MsvtCredits,
		NvCredits,
		AiCredits,
		EptCredits,
		LptCredits,
		RsptCredits,
		NoSelection
	}

	public enum LicenseStatus
	{
		Invalid,
		Expired,
		Active 
	}
}
