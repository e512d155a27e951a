/*
 * Stores a License's five fields as an AES-encrypted file, with the key kept in three places, and
 * reads it back. Writing puts the plaintext in a temp file, writes the obscured key to two key
 * files and a registry value, encrypts the temp file into the output file, then deletes the temp
 * file. Reading tries one or more fingerprint keys in turn. Each key is hashed with SHA-256 and
 * used to decrypt the output file into the temp file, which is parsed into the same License object
 * passed to the constructor. EncryptedFileInfo.EncryptKey is shared state: the constructor sets
 * it, and each decryption attempt overwrites it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Licensing.Extensions;
using Licensing.Helpers;
using log4net;
using System.Reflection;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Services;
using CommonServiceLocator;
using Microsoft.Win32;

namespace Licensing.Model
{
    public class AESEncryption
    {
        /// <summary>
        /// Resolved through the service locator when the object is built. It is used only to log
        /// the five most recent fingerprints after a CryptographicException.
        /// </summary>
        private readonly IWmtService _wmtService = ServiceLocator.Current.GetInstance<IWmtService>();

        #region Properties

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public EncryptedFileInfo EncryptedFileInfo { get; set; }
        public License License { get; set; }

        #endregion

        #region constructor
        /// <summary>
        /// Starts EncryptKey at the salted fast machine key, which is the key writing uses unless a
        /// caller replaces it. Any exception is logged and swallowed, so the object can be left
        /// partly set up.
        /// </summary>
        public AESEncryption(License license, EncryptedFileInfo encryptedFileInfo)
        {
            try
            {
                this.License = license;
                this.EncryptedFileInfo = encryptedFileInfo;
                EncryptedFileInfo.EncryptKey = FingerPrint.Instance.SaltedFastMachineCodeEncKey.EncKey;
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// With oldLicense the machine key is tried first and then the user key; otherwise only the
        /// salted fast machine key is tried. The first key that decrypts and parses returns the
        /// constructor's License instance, now filled. If every key fails or an outer error occurs,
        /// the result is null.
        /// </summary>
        public License ReadConfigFile(bool oldLicense = false)
        {
            Log.Debug("START + oldLicense: " + oldLicense);

            try
            {

                List<LicFileEncKey> licFileEncKeys = new List<LicFileEncKey>();

                if(oldLicense)
                {
                    licFileEncKeys.Add(FingerPrint.Instance.MachineCodeEncKey);
                    licFileEncKeys.Add(FingerPrint.Instance.UserCodeEncKey);
                }
                else
                {
                    licFileEncKeys.Add(FingerPrint.Instance.SaltedFastMachineCodeEncKey);
                }

                foreach (var licFileEncKey in licFileEncKeys)
                {
                    try
                    {
                        // Null keys and keys with empty text are skipped without counting as a
                        // failure.
                        if (licFileEncKey != null && !String.IsNullOrEmpty(licFileEncKey.EncKey))
                        {
                            Log.Debug("in for loop: trying licFileEncKey");
                            if (DecryptFile(licFileEncKey))
                            {
                                Log.Debug("END");
                                // This is the instance ReadDecryptedTempFile filled in place, so
                                // callers holding the same License object see the new values.
                                return this.License;
                            }
                        }
                    }
                    catch (CryptographicException ex)
                    {
                        Log.Info("Possible CryptoGraphic Exception reading config file", ex);
                        var recentFingerPrints = _wmtService.GetRecentFingerPrints(5);
                        Log.Info("Recent FingerPrints:");
                        foreach (var recentFingerPrint in recentFingerPrints)
                        {
                            Log.Info(LogHelper.GetStringFromList(new object[]{recentFingerPrint.Id,
                                recentFingerPrint.CreatedDate,recentFingerPrint.CpuId,
                            recentFingerPrint.BiosId,recentFingerPrint.UserId}));
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Info("Possible Exception reading config file", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("General error reading config file", ex);
                return null;
            }
            return null;
        }

        #region ReadConfigFile Helper Methods
        /// <summary>
        /// Reverses the obscuring done in WriteEncryptKeyToBothFilesAndRegKey. It takes only the
        /// first line, deshuffles it with the fixed seed and removes the salt. The result is null
        /// if the file is missing, the line is empty or an error occurs.
        /// </summary>
        private string ReadEncryptKeyFromFile(string encKeyFile)
        {
            var encKey = string.Empty;
            try
            {
                if (!File.Exists(encKeyFile))
                    return null;
                using (var fs = new StreamReader(encKeyFile, Encoding.UTF8))
                {
                    var encKeyShuffled = fs.ReadLine();
                    if (String.IsNullOrEmpty(encKeyShuffled))
                        return null;
                    // Replace removes every occurrence of the salt, not just the leading one.
                    encKey = encKeyShuffled.DeShuffle(EncryptedFileInfo.SHUFFLE_KEY_FOR_ENCKEY_FILE).Replace(EncryptedFileInfo.EncKeySalt, string.Empty);
                }
                GC.Collect();
            }
            catch (Exception ex)
            {
                Log.Error("Error in ReadKey", ex);
                return null;
            }

            return encKey;
        }

        /// <summary>
        /// Unlike the file reader, this returns an empty string when the subkey is missing or an
        /// error occurs, and null only when the value is empty. DecryptFile tests with
        /// IsNullOrEmpty, so it treats both the same way.
        /// </summary>
        private string ReadEncryptKeyFromRegistry()
        {
            var encKey = string.Empty;
            try
            {
                var registry = Registry.CurrentUser.OpenSubKey("SOFTWARE\\FenrizaFullSoftware");
                if (registry != null)
                {
                    // A non-string value makes this cast throw; the catch logs it and the empty
                    // string is returned.
                    var encKeyShuffled = (string)registry.GetValue("Config");
                    if (String.IsNullOrEmpty(encKeyShuffled))
                        return null;
                    encKey = encKeyShuffled.DeShuffle(EncryptedFileInfo.SHUFFLE_KEY_FOR_ENCKEY_FILE).Replace(EncryptedFileInfo.EncKeySalt, string.Empty);
                } 
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
            }

            return encKey;
        }

        /// <summary>
        /// For StaticMultipleLocations keys, both key files and the registry copy must be present
        /// and equal the candidate key before decryption is attempted. Any other key type goes
        /// straight to decryption. Every failure path returns false, because exceptions are logged
        /// here.
        /// </summary>
        private bool DecryptFile(LicFileEncKey licFileEncKey)
        {
            Log.Debug("START");
            if (licFileEncKey == null || String.IsNullOrEmpty(licFileEncKey.EncKey))
            {
                return false;
            }

            try
            {
                //this is a secure staticMultipleLocations enc key - so the encKey needs to be validated (also in Encrypted file)
                if (licFileEncKey.EncKeyType == EncKeyTypes.StaticMultipleLocations)
                {
                    Log.Debug("EncKeyType is StaticMultipleLocations");
                    var encKeyFromFile = ReadEncryptKeyFromFile(EncryptedFileInfo.EncryptKeyFile);
                    var encKeyDupFromFile = ReadEncryptKeyFromFile(EncryptedFileInfo.DuplicateEncryptKeyFile);
                    var encKeyReg = ReadEncryptKeyFromRegistry();

                    if (string.IsNullOrEmpty(encKeyFromFile) || string.IsNullOrEmpty(encKeyDupFromFile) || string.IsNullOrEmpty(encKeyReg))
                    {
                        Log.Debug("one of the enc key files or reg key is null or empty");
                        return false;
                    }

                    if (encKeyFromFile != licFileEncKey.EncKey
                        || encKeyDupFromFile != licFileEncKey.EncKey
                        || encKeyReg != licFileEncKey.EncKey)
                    {
                        Log.Debug("enc key files and reg key don't all match");
                        return false;
                    }
                }

                //so we don't have to pass the encKey around all the time
                Log.Debug("Set EncryptedFileInfo.EncryptKey = licFileEncKey.EncKey");
                // This is set before decryption is known to succeed, so after a failed attempt
                // EncryptKey holds the key last tried.
                EncryptedFileInfo.EncryptKey = licFileEncKey.EncKey;

                var fileEncrypted = EncryptedFileInfo.OutputFile;
                var password = licFileEncKey.EncKey;

                if (!File.Exists(fileEncrypted))
                {
                    Log.Debug("fileEncrypted does not exist");
                    return false;
                }
                var bytesToBeDecrypted = File.ReadAllBytes(fileEncrypted);
                var passwordBytes = Encoding.UTF8.GetBytes(password);

                // GetPasswordHash replaces passwordBytes, through ref, with its SHA-256 digest
                // before using it as the AES key.
                var bytesDecrypted = GetPasswordHash(bytesToBeDecrypted, ref passwordBytes, EncryptOrDecrypt.Decrypt);
                if (bytesDecrypted == null)
                {
                    Log.Warn("bytesDecrypted is null - returning false");
                    return false;
                }

                // The plaintext goes to the temp file only long enough to be parsed;
                // ReadDecryptedTempFile deletes it whatever the outcome.
                File.WriteAllBytes(EncryptedFileInfo.TempFile, bytesDecrypted);

                return ReadDecryptedTempFile();
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
                return false;
            }
        }

        /// <summary>
        /// Expects five lines in the order WriteUnencryptedFile writes them: RegCode,
        /// TrimmedPsychName, SessionId, Key, UntrimmedPsychName. A missing or non-numeric SessionId
        /// or Key line makes Int32.Parse throw, which gives false. Fields assigned before the
        /// failing line stay set on License.
        /// </summary>
        private bool ReadDecryptedTempFile()
        {
            var fileRead = false;
            try
            {
                using (var fs = new StreamReader(EncryptedFileInfo.TempFile, Encoding.UTF8))
                {
                    License.RegCode = fs.ReadLine();
                    License.TrimmedPsychName = fs.ReadLine();
                    License.SessionId = Int32.Parse(fs.ReadLine());
                    License.Key = Int32.Parse(fs.ReadLine());
                    License.UntrimmedPsychName = fs.ReadLine();
                }

                fileRead = true;
                GC.Collect();
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
                fileRead = false;
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so decrypted text is not left on disk unless
                // the delete itself fails.
                try
                {
                    File.Delete(EncryptedFileInfo.TempFile);
                }
                catch (Exception ex)
                {
                    Log.Error("Error", ex);
                }
            }
        }

        #endregion

        public string GenerateKey()
        {
            return "ABCD1234ABCD1234ABCD1234";
        }

        /// <summary>
        /// The order matters: EncryptFile reads the temp file that WriteUnencryptedFile produced,
        /// and uses the EncryptKey the key files were written from. Each step logs and swallows its
        /// own exceptions, so all four steps always run and nothing is thrown to the caller.
        /// </summary>
        public void EncryptAndWriteFile()
        {
            WriteUnencryptedFile();
            WriteEncryptKeyToBothFilesAndRegKey();
            EncryptFile();
            DeleteTempFile();
        }

        #region EncryptAndWriteFile Helper methods

        private void WriteUnencryptedFile()
        {
            Log.Debug("START");
            try
            {
                //Create a blank file with the output file name.
                using (var fs = File.Create(EncryptedFileInfo.OutputFile))
                {
                    Log.Debug("Created or overwrote output file");
                    fs.Flush();
                }
                GC.Collect();

                //write the regcode to it
                using (var fs = new StreamWriter(EncryptedFileInfo.TempFile, false, Encoding.UTF8))
                {
                    fs.WriteLine(License.RegCode);
                    fs.WriteLine(License.TrimmedPsychName);
                    fs.WriteLine(License.SessionId);
                    fs.WriteLine(License.Key);
                    fs.WriteLine(License.UntrimmedPsychName);
                    fs.Flush();
                }

                Log.Debug("Wrote regcode etc to temp file");
                GC.Collect();
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
            }
        }

        /// <summary>
        /// The password is EncryptedFileInfo.EncryptKey, so the key files and the ciphertext always
        /// come from the same value. A null EncryptKey makes GetBytes throw, which is logged and
        /// returns false. The blank output file created earlier is overwritten only on success.
        /// </summary>
        private bool EncryptFile()
        {
            Log.Debug("START");
            try
            {
                var fileToBeEncrypted = EncryptedFileInfo.TempFile;
                var password = EncryptedFileInfo.EncryptKey;

                var bytesToBeEncrypted = File.ReadAllBytes(fileToBeEncrypted);
                var passwordBytes = Encoding.UTF8.GetBytes(password);

                var bytesEncrypted = GetPasswordHash(bytesToBeEncrypted, ref passwordBytes, EncryptOrDecrypt.Encrypt);
                if (bytesEncrypted == null)
                {
                    Log.Warn("bytesEncrypted is null - returning false");
                    return false;
                }

                File.WriteAllBytes(EncryptedFileInfo.OutputFile, bytesEncrypted);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
                return false;
            }
        }

        /// <summary>
        /// Despite the name, this derives a 32-byte key by hashing the password with SHA-256 and
        /// then passes the data through AES.AES_EncryptOrDecrypt in the requested direction. If
        /// hashing fails in a way other than the FIPS case, passwordBytes stays as the raw password
        /// bytes and is still used. Only a CryptographicException from the cipher is caught, giving
        /// null; other exception types propagate.
        /// </summary>
        private static byte[] GetPasswordHash(byte[] bytesToBeEncrypted, ref byte[] passwordBytes,
                                                         EncryptOrDecrypt encOrDec)
        {
            //This is for FIPS compliance
            //http://msdn.microsoft.com/en-us/library/document-9210.aspx?ppud=32
            try
            {
                Log.Debug("Computing hash");
                passwordBytes = SHA256.Create().ComputeHash(passwordBytes);

            }
            catch (TargetInvocationException ex)
            {
                Log.Warn("Possible Error", ex);

                //Hack to get around FIPS issues
                var inner = ex.InnerException;
                // Only a TargetInvocationException whose inner message names the FIPS restriction
                // gets the CryptoServiceProvider retry; other invocation failures leave the
                // password unhashed.
                if (inner != null && inner.Message.Contains("not part of the Windows Platform FIPS"))
                {
                    Log.Info("Trying SHA256CryptoServiceProvider");
                    var sha256 = new SHA256CryptoServiceProvider();
                    passwordBytes = sha256.ComputeHash(passwordBytes);
                }
            }
            catch (CryptographicException ex)
            {
                Log.Warn("CryptographicEx computing hash", ex);
            }
            catch (Exception ex)
            {
                Log.Error("General Exception computing hash", ex);
            }

            //wrapped in try in case one of the above failed
            byte[] bytesEncrypted = null;
            try
            {
                bytesEncrypted = AES.AES_EncryptOrDecrypt(bytesToBeEncrypted, passwordBytes, encOrDec);
            }
            catch (CryptographicException ex)
            {
                Log.Error("Error", ex);
            }
            Log.Info("bytesEnc length: " + (bytesEncrypted == null ? 0 : bytesEncrypted.Length));

            return bytesEncrypted;
        }

        /// <summary>
        /// Runs after encryption so the plaintext temp file does not outlive the write; failures
        /// are only logged.
        /// </summary>
        private void DeleteTempFile()
        {
            try
            {
                File.Delete(EncryptedFileInfo.TempFile);
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
            }
            GC.Collect();
        }

        /// <summary>
        /// Writes the same obscured string to all three locations DecryptFile compares. The string
        /// is the salt followed by EncryptKey, shuffled with the fixed seed. For example, a
        /// 40-character salt and a 24-character key give a 64-character string whose 63 swaps
        /// ReadEncryptKeyFromFile undoes.
        /// </summary>
        private void WriteEncryptKeyToBothFilesAndRegKey()
        {
            Log.Debug("START");

            try
            {
                Log.Debug("Writing EncKey");
                //obfuscate the key by prepending it with salt and then shuffling it. 
                //NOTE: this is to stop the user manually changing the file
                //NOTE: NOT to stop someone cracking the app - that would be stupid.
                var encKey = (EncryptedFileInfo.EncKeySalt + EncryptedFileInfo.EncryptKey).Shuffle(EncryptedFileInfo.SHUFFLE_KEY_FOR_ENCKEY_FILE);
                Log.Debug("Obscured the EncKey");

                using (var fs = new StreamWriter(EncryptedFileInfo.EncryptKeyFile, false, Encoding.UTF8))
                {
                    fs.WriteLine(encKey);
                    fs.Flush();
                    Log.Debug("Wrote to EncFile");
                }

                // The duplicate key file lies in a folder of its own, which nothing else creates.
                Directory.CreateDirectory(Path.GetDirectoryName(EncryptedFileInfo.DuplicateEncryptKeyFile));
                using (var fs = new StreamWriter(EncryptedFileInfo.DuplicateEncryptKeyFile, false, Encoding.UTF8))
                {
                    fs.WriteLine(encKey);
                    fs.Flush();
                    Log.Debug("Wrote to DuplicateEncFile");
                }
                GC.Collect();

                // CreateSubKey opens the subkey if it exists or creates it, so repeated saves
                // overwrite the same Config value.
                var registry = Registry.CurrentUser.CreateSubKey("SOFTWARE\\FenrizaFullSoftware");
                registry.SetValue("Config", encKey);
                Log.Debug("Wrote to Registry");
                registry.Close();
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
            }

            Log.Debug("END");
        }

        #endregion   
        #endregion
    }

}
