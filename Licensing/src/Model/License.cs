/*
 * Holds one registration, made up of a formatted name, a session id and numeric license
 * properties, and turns it into a 16-character hex registration code plus a separate integer key,
 * and back again. GenerateCode hashes the name with the session id, XORs each property value into
 * its slice of that hash, hashes the result to pick a key, and shuffles the text with that key.
 * Validate rebuilds the same hash, unshuffles the code with the supplied key and recovers the Wmt
 * expiry by XOR. Uninstall codes repeat the scheme on a fixed salted hash, four characters long,
 * and carry their key inside the code text.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Model;
using System.Linq;
using System.Text.RegularExpressions;
using Licensing.Extensions;
using Licensing.Helpers;
using VALRELIO.Contracts.Helpers;

namespace Licensing.Model
{
	/// <summary>
	/// Container object to hold the details of the registration code.
	/// </summary>
	public class License : ILicense
	{
		#region Constants & Variables

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private string _psychName;
		/// <summary>
		/// Set by GenerateCode and Validate; this is the 64-character hash that property values are
		/// XORed against.
		/// </summary>
		private string _fullHash;

		public const int MIN_SESSION_ID = 1000;
		public const int MAX_SESSION_ID = 99999;

		/// <summary>
		/// Length of a registration code in hex characters; EncryptLicPropertiesIntoHash takes this
		/// many leading hash characters, and PasswordResetHelper also cuts the hash to this length.
		/// </summary>
		public static int RegCodeLength = 16;
		public static int UninstallCodeLength = 4;

		public static string EncryptedFilePath = Path.Combine(StringConstants.ValrelioAppDataPath, "VALRELIO_Config" + ".txt");
		public static string TempEncryptedFilePath = Path.Combine(StringConstants.ValrelioAppDataPath, "VALRELIO_Config_Temp" + ".txt");
		public static string EncryptKeyFilePath = Path.Combine(StringConstants.ValrelioAppDataPath, "VALRELIO_Config2" + ".txt");
		public static string DuplicateEncryptKeyFilePath = Path.Combine(StringConstants.ValrelioObscureAppDataPath, "SoftwarePtg" + ".txt");
		public static string UninstallCodeFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "VALRELIO_UninstallCode" + ".txt");

		//These two file names will be deleted when importing an old license
		private const string _encryptedFileName = "VALRELIO_Config" + ".txt";
		private const string _tempEncryptedFileName = "VALRELIO_Config_Temp" + ".txt";

		private const string _encryptKeyFileName = "VALRELIO_Config2" + ".txt";
		private const string _duplicateEncryptKeyFileName = "SoftwarePtg" + ".txt";
		private const string _uninstallCodeFileName = "VALRELIO_UninstallCode" + ".txt";

		private string _salt = string.Empty;
		/// <summary>
		/// GenerateUninstallCode concatenates this with the study number, and DecryptUninstallCode
		/// passes both to the two-argument hash overload, which concatenates them the same way, so
		/// the two hashes match.
		/// </summary>
		private const string UNINSTALL_SALT = "UNINSTALL_SALT_PLACEHOLDER";

		/// <summary>
		/// Separates study number, key and code; a negative number would add another separator,
		/// split into extra parts and be rejected.
		/// </summary>
		private const string UNINSTALL_CODE_DELIMITER = "-";

		#endregion Constants & Variables

		#region Properties

		public List<LicenseProperty> LicenseProperties { get; set; }
		public string RegCode { get; set; }
		/// <summary>
		/// Reading back always gives the formatted form, so assigning "Doctor A-B" stores "DRA-B".
		/// </summary>
		public string TrimmedPsychName 
		{ 
			get
			{
				return _psychName;
			}
			set
			{
				_psychName = FormatPsychName(value);
			}
		}
		public string UntrimmedPsychName { get; set; }
		public int SessionId { get; set; }
		/// <summary>
		/// Set by EncryptLicPropertiesIntoHash to a value from 0 to 4095; a registration code can
		/// only be decoded together with this key.
		/// </summary>
		public int Key { get; set; }

		#endregion Properties

		#region Private Constructors

		/// <summary>
		/// Every constructor chains here, so LicenseProperties starts as an empty list rather than
		/// null.
		/// </summary>
		private License()
		{
			LicenseProperties = new List<LicenseProperty>();
		}

		#endregion Private Constructors

		#region Public Constructors

		/// <summary>
		/// Replaces the list with the argument as given, so it may be null; Validate treats null
		/// and empty alike.
		/// </summary>
		public License(List<LicenseProperty> licenseProperties):this()
		{
			LicenseProperties = licenseProperties;
		}
		public License(string psychName, int sessionId):this()
		{
			UntrimmedPsychName = psychName;
			TrimmedPsychName = psychName;
			SessionId = sessionId;
		}
		public License(string psychName, int sessionId, List<LicenseProperty> licenseProperties)
			:this(psychName, sessionId)
		{
			LicenseProperties = licenseProperties;
		}
		/// <summary>
		/// Used to check a code a user entered: no properties are set, so Validate decrypts RegCode
		/// with Key.
		/// </summary>
		public License(string psychName, int sessionId, string regCode, int key) 
			:this(psychName, sessionId)
		{ 
			RegCode = regCode;
			Key = key;
		}

		#endregion Public Constructors

		#region Public Methods

		/// <summary>
        /// Licensing Algorithm:
        /// toBeHashed = psychname with only letters, digits and dashes, uppercase, DOCTOR replaced by DR + sessionID
        /// Blake hash the result
        /// Encrypt the license properties with their corresponding index (start,length from the constants) into the hashed result by XOR
        /// Shuffle the above string with a key that is computed as the hex of the 3 first characters of the Blake hash of the above
        /// The 16 hex characters with the key are output as the reg code
        /// Needed to reverse it fromt he reg code + key:
        /// From reg calculate + 
        /// Deshuffle the reg cod with the key, 
        /// Compute the hash "again" by same method as above, 
        /// Foreach of the available license properties, grab the indexes into the above decrypted string, 
        /// XOR the appropriate subhash with the decrypted reg code subset
        /// Compare the results from the license properties - the computed hash again - if they are the same you have 
        /// the correct license properties (that you had orginally) 
        /// </summary>
        /// <returns>16 character reg code</returns>
		public string GenerateCode()
		{
            Log.Debug("START");
			// Validate and PasswordResetHelper rebuild this same name-plus-session hash, so the
			// formatting and the order of concatenation must stay identical in all three places.
			_fullHash = BlakeHash.GetBlakeHashString(TrimmedPsychName + SessionId.ToString());
			// Throws InvalidOperationException when LicenseProperties is null or empty, and sets
			// Key as a side effect.
			RegCode = EncryptLicPropertiesIntoHash(LicenseProperties, _fullHash);
            Log.Debug("END");
			return RegCode;
        }

        /// <summary>
        /// "Doctor A. B-C" becomes "DoctorAB-C", then "DOCTORAB-C", then "DRAB-C"; the DOCTOR
        /// replacement applies wherever that sequence occurs, not only as a title.
        /// </summary>
        public static string FormatPsychName(string psychName)
        {
            // Strip everything but letters, digits and dashes.
            return Regex.Replace(psychName, @"[^a-zA-Z0-9-]", string.Empty).ToUpper().Replace("DOCTOR", "DR");
        }

        #region Encryption Methods

        /// <summary>
        /// Starts from the first 16 hash characters (4 for uninstall) and overwrites each
        /// property's slice with its XORed text, so positions no property covers keep the plain
        /// hash. The key comes from the first three hex digits of a new hash of that text, taken
        /// before shuffling, which is why the decrypting side cannot recompute it and must receive
        /// it.
        /// </summary>
        private string EncryptLicPropertiesIntoHash(List<LicenseProperty> licProps, string fullHash, bool isForUninstall = false)
        {
            Log.Debug("START");
			var hashLength = RegCodeLength;

			if (isForUninstall)
			{
				hashLength = UninstallCodeLength;
			}

			if (licProps == null || licProps.Count == 0)
			{
				throw new InvalidOperationException("No license properties to encrypt");
			}
			var encryptedText = fullHash.Substring(0, hashLength);
			foreach (LicenseProperty lp in licProps)
			{
				var xorSubHash = lp.SetXorSubHash(fullHash, isForUninstall);
				if (isForUninstall)
				{
					encryptedText = encryptedText.ReplaceAt(lp.UninstallHashStartIndex, lp.UninstallHashLength, xorSubHash);
				}
				else
				{
					encryptedText = encryptedText.ReplaceAt(lp.HashStartIndex, lp.HashLength, xorSubHash);
				}
			}
			var postBlakeHashOfEncryptedText = BlakeHash.GetBlakeHashString(encryptedText);                			
			var keyHex = postBlakeHashOfEncryptedText[0].ToString() + postBlakeHashOfEncryptedText[1].ToString() + postBlakeHashOfEncryptedText[2].ToString();
            // For example, a hash starting "0A3" gives Key 163.
            Key = int.Parse(keyHex, System.Globalization.NumberStyles.HexNumber);
            Log.Debug("END");
            return encryptedText.Shuffle(Key);
        }

		/// <summary>
		/// We need the key because the shuffle of the reg code makes the results not consistent
		/// </summary>
		/// <param name="userCode"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public List<LicenseProperty> DecryptCode(string userCode, int key, string fullHash, bool isForUninstall = false)
		{
            Log.Debug("START");
            LicenseProperties.Clear();
			LicenseProperty wmtLicenseProperty = new WmtLicenseProperty();
			LicenseProperties.Add(wmtLicenseProperty);
			userCode = userCode.DeShuffle(key);
            for (var i = LicenseProperties.Count - 1; i >= 0; i--)
            {
                var start = LicenseProperties[i].HashStartIndex;
                var length = LicenseProperties[i].HashLength;
				uint? xorResult;

				if (isForUninstall)
				{
					start = LicenseProperties[i].UninstallHashStartIndex;
					length = LicenseProperties[i].UninstallHashLength;
					// Uninstall codes carry a single four-character slice with no second half, so
					// nothing cross-checks the result and any parsable value is accepted.
					xorResult = GetXorOfSubHash(fullHash.Substring(start, length), userCode.Substring(start, length));
				}
				else
				{
					var xorResultFirstHalf = GetXorOfSubHash(fullHash.Substring(start, length / 2), userCode.Substring(start, length / 2));
					var xorResultSecondHalf = GetXorOfSubHash(fullHash.Substring(length / 2, length / 2),
						userCode.Substring(length / 2, length / 2));
					if (xorResultFirstHalf != xorResultSecondHalf || !xorResultFirstHalf.HasValue ||
						!xorResultSecondHalf.HasValue)
					{
						//That means that that we are not able to XOR - I have decided that we can stop now and don't
						// need to check further properties of the userCode since if one XOR fails then all of the ones after will
						LicenseProperties.Remove(wmtLicenseProperty);
						return LicenseProperties;
					}

					xorResult = xorResultFirstHalf;
				}

				if (xorResult.HasValue)
				{
					LicenseProperties[i].XorSubHash = xorResult.ToString();
					//Need to update the ExpiryDate on the validated Wmt 
					var wmtProp = LicenseProperties[i] as WmtLicenseProperty;
                    if (wmtProp != null)
                    {
                        // The recovered number becomes the expiry date that Validate compares with
                        // today.
                        wmtProp.ExpiryDate =
                            ExpiryLicenseProperty.GetExpiryDateFromValue((uint)xorResult);
					}
				}
                					
            }
            Log.Debug("END");
            
            return LicenseProperties;
        }

		/// <summary>
		/// Parses both strings as hex with the invariant culture and XORs them, e.g. "1A2E" and
		/// "1A2B" give 5. If either fails to parse, for example because of a non-hex character or
		/// more than eight digits, the result is null.
		/// </summary>
		private uint? GetXorOfSubHash(string subHash, string subUserCode) 
		{
            Log.Debug("START");
            uint subHashValue, subUserHashValue;

            if (uint.TryParse(subHash, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out subHashValue) && 
                uint.TryParse(subUserCode, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out subUserHashValue))
            {
                return subHashValue ^ subUserHashValue;
            }

		    Log.Debug("END");
            return null;
		}

		#endregion Encryption Methods

		public LicenseStatus Validate()
		{
            Log.Debug("START");
            // Decrypts only when no properties are loaded and RegCode is present; properties given
            // to a constructor are used as they are and never compared with RegCode.
            if (LicenseProperties == null || LicenseProperties.Count == 0)
			{				
                if (!string.IsNullOrEmpty(RegCode))
                {
					_fullHash = BlakeHash.GetBlakeHashString(TrimmedPsychName + SessionId.ToString());
					LicenseProperties = DecryptCode(RegCode, Key, _fullHash);
				}
			}

			if(LicenseProperties != null && LicenseProperties.Count > 0)
			{
				var wmt = LicenseProperties.Where(lp => lp.Name == LicensePropertyNames.WmtExpiry).FirstOrDefault() as WmtLicenseProperty;
				if (wmt != null)
				{
					// An expiry strictly after today means Active, and an expiry of today is
					// already Expired; having no Wmt property at all gives Invalid.
					if (wmt.ExpiryDate > DateTime.Today)
					{
                        Log.Debug("END: LicenseStatus: Active");
						return LicenseStatus.Active;
					}
                    else
                    {
                        Log.Debug("END: LicenseStatus: Expired");
                        return LicenseStatus.Expired;
                    }
				}
			}

            Log.Debug("END - LicenseStatus: Invalid");
            return LicenseStatus.Invalid;
        }

		/// <summary>
		/// Uninstall code:
		/// The first part of the uninstall code is a fixed study number
		/// Hash the study number with the uninstall salt
		/// Encrypt this hash with the wmt expiry date property (all the way down the shuffling)
		/// Output is StudyNumber-Key-WmtEncryptedHash 
		/// </summary>
		public string GenerateUninstallCode()
		{
            Log.Debug("START");
            int saltInt = 999;
            var originalWmtValue = (LicenseProperties.Where(l => l.Name == LicensePropertyNames.WmtExpiry).FirstOrDefault() as ExpiryLicenseProperty).Value;
			var fullHash = BlakeHash.GetBlakeHashString(UNINSTALL_SALT + saltInt.ToString());
			var uninstallCode = EncryptLicPropertiesIntoHash(LicenseProperties, fullHash, true);

			var fullUninstallCode = saltInt.ToString() + UNINSTALL_CODE_DELIMITER + Key.ToString() + UNINSTALL_CODE_DELIMITER + uninstallCode;

			var decryptedProps = DecryptUninstallCode(fullUninstallCode);
			var wmtChallenge = (decryptedProps.Where(l => l.Name == LicensePropertyNames.WmtExpiry).FirstOrDefault() as ExpiryLicenseProperty).Value;
			if (wmtChallenge != originalWmtValue)
			{
				throw new InvalidOperationException("Error verifying Uninstall Code");
			}
            Log.Debug("END");
            return fullUninstallCode;
		}

		public bool WriteUninstallCode(string uninstallCode)
		{
            Log.Debug("START");
			try
            {
                Log.Debug("START");
                // File.Create creates or empties the file, then the writer overwrites it with the
                // code and a line terminator in UTF-8; any exception is logged and reported as
                // false.
                using (var fs = File.Create(UninstallCodeFilePath))
                {
                    fs.Flush();
                }
                GC.Collect();
                using (var writer = new StreamWriter(UninstallCodeFilePath, false, Encoding.UTF8))
                {
                    writer.WriteLine(uninstallCode);
                    writer.Flush();
                }
                GC.Collect();
                Log.Debug("END");
                return true;
            }
			catch (Exception ex)
			{
				Log.Error("Error writing uninstallcode", ex);
			}
            Log.Debug("END");
            return false;
		}

		/// <summary>
		/// Expects exactly salt-key-code, e.g. "999-163-1A2E". A wrong part count, a non-integer
		/// salt or key, or a code part that is not four characters returns null. The parsed salt
		/// feeds the hash, so a different study number decodes against a different hash.
		/// </summary>
		public List<LicenseProperty> DecryptUninstallCode(string uninstallCode)
		{
            Log.Debug("START");
			string[] inspection = uninstallCode.Split(UNINSTALL_CODE_DELIMITER.ToCharArray());
			if (inspection.Length != 3)
			{
				return null;
			}
			int salt = -1;
			if (!int.TryParse(inspection[0], out salt))
			{
				return null;
			}
			int key = -1;
			if (!int.TryParse(inspection[1], out key))
			{
				return null;
			}
			string rawUninstallCode = inspection[2];
			if (rawUninstallCode.Length != License.UninstallCodeLength)
			{
				return null;
			}

			string fullHash = BlakeHash.GetBlakeHashString(UNINSTALL_SALT, salt.ToString());
			var decryptedProps = DecryptCode(rawUninstallCode, key, fullHash, true);
            Log.Debug("END");
            return decryptedProps;
		}

		/// <summary>
		/// Uses the untrimmed name and writes one Name=Value; line per property; this throws if
		/// LicenseProperties is null.
		/// </summary>
		public override string ToString()
		{
			var output = new StringBuilder();
			output.AppendLine("PsychName=" + UntrimmedPsychName + ";");
			output.AppendLine("SessionId=" + SessionId + ";");
			foreach (LicenseProperty lp in LicenseProperties)
			{
				output.AppendLine(lp.Name + "=" + lp.Value + ";");
			}
			return output.ToString();
		}

		#endregion Public Methods
	}
}
