/*
 * Derives a reset key from the same formatted-name-plus-session hash that GenerateCode uses,
 * reading its first three hex digits, so a hash starting "A1F" gives 2591 and results range from 0
 * to 4095.
 */
using System.Globalization;
using Licensing.Model;

namespace Licensing.Helpers
{
    public class PasswordResetHelper
    {
        public static int GetPasswordResetKey(string psychName, int sessionId) 
		{
			string hash = BlakeHash.GetBlakeHashString(License.FormatPsychName(psychName) + sessionId).Substring(0, License.RegCodeLength);
			return int.Parse(hash[0].ToString() + hash[1].ToString() + hash[2].ToString(), NumberStyles.HexNumber);
		}
    }
}
