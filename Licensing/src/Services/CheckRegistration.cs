/*
 * Exposes license checks, saves and conversions by driving a single AESEncryption over a shared
 * License and EncryptedFileInfo. Reads go through ValidateLicenseFromFile. It first checks that
 * the files and registry subkey exist, then lets AESEncryption fill _lic in place, and finally
 * validates it. Saving builds a new License, validates it, encrypts it to disk and reads it back.
 * Old licenses are read with the older fingerprint keys and rewritten under the current salted
 * key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Licensing.Model;
using log4net;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;

namespace Licensing.Services
{
    public class CheckRegistration : ICheckRegistration
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private AESEncryption _fileEnc;
        private EncryptedFileInfo _encFileInfo;
        private License _lic;

        /// <summary>
        /// _fileEnc holds the same License instance as _lic, which is how ReadConfigFile's in-place
        /// fill reaches _lic.
        /// </summary>
        public CheckRegistration()
        {
            _lic = new License(new List<LicenseProperty>());
            _encFileInfo = new EncryptedFileInfo(License.TempEncryptedFilePath, License.EncryptedFilePath,
                License.EncryptKeyFilePath, License.DuplicateEncryptKeyFilePath);
            _fileEnc = new AESEncryption(_lic, _encFileInfo);
        }

        /// <summary>
        /// Re-reads and decrypts the file on every access. A missing WMT property, or one of
        /// another type, makes the cast null and the dereference throw, which yields
        /// DateTime.MinValue.
        /// </summary>
        public DateTime WmtExpiryDate
        {
            get
            {
                try
                {
                    Log.Debug("START");
                    ValidateLicenseFromFile();
                    //return the License WMT expiry value from the License Properties
                    var expiryProp =
                        _lic.LicenseProperties.Where(lp => lp.Name == LicensePropertyNames.WmtExpiry).FirstOrDefault()
                            as WmtLicenseProperty;
                    Log.Debug("END");
                    return expiryProp.ExpiryDate;
                }
                catch (Exception ex)
                {
                    Log.Error("Error in getter of WmtExpDate", ex);
                    return DateTime.MinValue;
                }
            }
        }

        public License ConvertFromOldLicense()
        {
            Log.Debug("START");
            // Tries the old machine and user keys; the returned object is the License instance
            // _fileEnc already holds.
            var oldLicense = _fileEnc.ReadConfigFile(true);
            //License converted successfully
            if (oldLicense != null)
            {
                Log.Debug("Setting all enc keys");
                // Switching to the current key before writing re-encrypts the old data and writes
                // the key files and registry value under the new key.
                _encFileInfo.EncryptKey = FingerPrint.Instance.SaltedFastMachineCodeEncKey.EncKey;
                _fileEnc.EncryptedFileInfo = _encFileInfo;
                _lic = oldLicense;
                _fileEnc.EncryptAndWriteFile();
            }

            Log.Debug("END");
            return oldLicense;
        }

        public LicenseStatus ValidateLicenseFromFile(bool oldLicense = false)
        {
            Log.Debug("ValidateLicenseFromFile - Start");
            if (!LicenseFilesExist(oldLicense))
                return LicenseStatus.Invalid;

            // The returned License is not used, because the read fills _lic directly. A failed
            // read leaves whatever _lic already held for Validate to judge.
            _fileEnc.ReadConfigFile(oldLicense);
            Log.Debug("END");
            return _lic.Validate();
        }

        public LicenseStatus SaveLicense(string psychName, int sessionId, string regCode, int key)
        {
            Log.Debug("START" + LogHelper.GetStringFromList(new object[] { psychName, sessionId, regCode, key }));
            _lic = new License(psychName, sessionId, regCode, key);
            if (_lic.Validate() == LicenseStatus.Invalid)
                return LicenseStatus.Invalid;

            // A new AESEncryption is needed so it holds the new _lic. Its constructor also resets
            // EncryptKey to the salted fast machine key.
            _fileEnc = new AESEncryption(_lic, _encFileInfo);
            _fileEnc.EncryptAndWriteFile();

            // Reading back from disk confirms that the written files decrypt and validate.
            return ValidateLicenseFromFile();
        }

        /// <summary>
        /// Old licenses need only the output file and main key file. New ones also need the
        /// duplicate key file and the registry subkey, matching what DecryptFile checks.
        /// </summary>
        public bool LicenseFilesExist(bool oldLicense = false)
        {

            //Encrypted file and key file both exists
            if (File.Exists(License.EncryptedFilePath) && File.Exists(License.EncryptKeyFilePath))
            {
                //if we're reading a pre BMT license then we don't need the duplicate key file or the registry key
                if (oldLicense)
                    return true;

                //this is a new license file - so we need duplicate key file and registry key
                if (File.Exists(License.DuplicateEncryptKeyFilePath)
                    && Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\FenrizaFullSoftware") != null)
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Reads with the current key only, and returns an empty string when that fails or the name
        /// is absent.
        /// </summary>
        public string GetUntrimmedPsychName()
        {
            var lic = _fileEnc.ReadConfigFile();
            if (lic == null || lic.UntrimmedPsychName == null)
                return String.Empty;
            return lic.UntrimmedPsychName;
        }

        public string CreateAndWriteUninstallCode()
        {
            //generate uninstall code
            var uninstallCode = GetUninstallCode();
            //write UninstallCode.txt file
            _lic.WriteUninstallCode(uninstallCode);
            return uninstallCode;
        }

        /// <summary>
        /// Returns null when the stored license is Invalid. CreateAndWriteUninstallCode passes that
        /// null on to WriteUninstallCode unchanged.
        /// </summary>
        private string GetUninstallCode()
        {
            if (ValidateLicenseFromFile() != LicenseStatus.Invalid)
            {
                return _lic.GenerateUninstallCode();
            }

            return null;
        }
    }
}
