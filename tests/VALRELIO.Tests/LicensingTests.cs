/*
 * Tests the licence code of the Licensing library without ever making a valid registration. The
 * tests cover refusal of wrong registration codes, behaviour when no licence files exist, where
 * the encryption key is written, the round trip of an uninstall code, rejection of malformed
 * uninstall codes, and how the password reset key compares names. The tests that touch the current
 * user's registry key or the uninstall code path save the old value first and put it back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Licensing.Helpers;
using Licensing.Model;
using Licensing.Services;
using Microsoft.Win32;
using Xunit;

namespace VALRELIO.Tests
{
    // No test makes a registration code: the licence check stays in force throughout.
    [Collection("App")]
    public class LicensingTests
    {
        /// <summary>
        /// The four files a saved licence would produce; the refusal test checks that none of them
        /// appears.
        /// </summary>
        private static readonly string[] LicenceFiles =
        {
            License.EncryptedFilePath, License.TempEncryptedFilePath, License.EncryptKeyFilePath,
            License.DuplicateEncryptKeyFilePath
        };

        /// <summary>
        /// A random code, an all-Z code and an empty code must each be refused as Invalid, write no
        /// licence file, and leave the licence read from file still Invalid.
        /// </summary>
        [Theory]
        [InlineData("0123456789ABCDEF", 291)]
        [InlineData("ZZZZZZZZZZZZZZZZ", 291)]
        [InlineData("", 0)]
        public void WrongCodeIsRefusedAndNothingIsWritten(string regCode, int key)
        {
            var registration = new CheckRegistration();

            Assert.Equal(LicenseStatus.Invalid, registration.SaveLicense("Dr Jane Test", 12345, regCode, key));
            Assert.DoesNotContain(LicenceFiles, File.Exists);
            Assert.Equal(LicenseStatus.Invalid, registration.ValidateLicenseFromFile());
        }

        /// <summary>
        /// With no files present, each reader returns its empty value (MinValue date, empty name,
        /// null conversion) rather than throwing.
        /// </summary>
        [Fact]
        public void WithoutLicenceFilesNothingIsRead()
        {
            var registration = new CheckRegistration();

            Assert.False(registration.LicenseFilesExist());
            Assert.Equal(DateTime.MinValue, registration.WmtExpiryDate);
            Assert.Equal(string.Empty, registration.GetUntrimmedPsychName());
            Assert.Null(registration.ConvertFromOldLicense());
        }

        /// <summary>
        /// The duplicate key path sits in a New folder that does not exist yet, so
        /// EncryptAndWriteFile is expected to create it. The single key line must match in both
        /// files and in the Config registry value.
        /// </summary>
        [Fact]
        public void KeyGoesToBothKeyFilesAndTheRegistryWhenTheSecondFolderIsNotMadeYet()
        {
            const string keyName = "SOFTWARE\\FenrizaFullSoftware";
            // Read before anything is written, so the finally block can restore it or remove the
            // key.
            var savedKey = Registry.CurrentUser.OpenSubKey(keyName)?.GetValue("Config");
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var files = new EncryptedFileInfo(Path.Combine(folder, "Temp.txt"), Path.Combine(folder, "Config.txt"),
                Path.Combine(folder, "Key.txt"), Path.Combine(folder, "New", "Key.txt"));
            try
            {
                new AESEncryption(new License(new List<LicenseProperty>()), files).EncryptAndWriteFile();

                var key = File.ReadAllLines(files.EncryptKeyFile).Single();
                Assert.Equal(key, File.ReadAllLines(files.DuplicateEncryptKeyFile).Single());
                Assert.Equal(key, Registry.CurrentUser.OpenSubKey(keyName).GetValue("Config"));
            }
            finally
            {
                Directory.Delete(folder, true);
                // A key this user already keeps is put back
                if (savedKey == null)
                    Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
                else
                    Registry.CurrentUser.CreateSubKey(keyName).SetValue("Config", savedKey);
            }
        }

        /// <summary>
        /// Generating, writing and decrypting the uninstall code must give back the expiry date
        /// that was put into the WMT licence property.
        /// </summary>
        [Fact]
        public void UninstallCodeIsWrittenAndDecryptsBackToItsExpiry()
        {
            var expiry = new DateTime(2031, 11, 30);
            var licence = new License("Dr Jane Test", 12345, new List<LicenseProperty> { new WmtLicenseProperty(expiry) });
            var code = licence.GenerateUninstallCode();

            // The program writes into the user's Personal folder: here the file goes to a temp one.
            var personalPath = License.UninstallCodeFilePath;
            // UninstallCodeFilePath is a settable static, so this redirect affects every use of
            // License until the finally block restores it.
            License.UninstallCodeFilePath = Path.GetTempFileName();
            try
            {
                Assert.True(licence.WriteUninstallCode(code));
                Assert.Equal(code, File.ReadAllLines(License.UninstallCodeFilePath).Single());
            }
            finally
            {
                File.Delete(License.UninstallCodeFilePath);
                License.UninstallCodeFilePath = personalPath;
            }

            // A License with no properties does the decrypting, so the expiry can only come from
            // the code itself.
            var decrypted = new License(new List<LicenseProperty>()).DecryptUninstallCode(code);
            Assert.Equal(expiry, decrypted.OfType<WmtLicenseProperty>().Single().ExpiryDate);
        }

        /// <summary>
        /// Each code spoils the dash-separated form: a missing part, a non-numeric first or second
        /// part, or a longer last part. Each must give null rather than throw.
        /// </summary>
        [Theory]
        [InlineData("999-571")]
        [InlineData("x-571-23AC")]
        [InlineData("999-x-23AC")]
        [InlineData("999-571-23ACD")]
        public void MalformedUninstallCodeDecryptsToNull(string code)
        {
            Assert.Null(new License(new List<LicenseProperty>()).DecryptUninstallCode(code));
        }

        /// <summary>
        /// Spaces, letter case and "Doctor" in place of "Dr" must not change the key, while a
        /// changed letter must.
        /// </summary>
        [Theory]
        [InlineData("Doctor Jane Test", true)]
        [InlineData("dr jane test", true)]
        [InlineData("DRJANE TEST", true)]
        [InlineData("Dr Jane Tess", false)]
        public void PasswordResetKeyIgnoresSpacesCaseAndDoctor(string name, bool same)
        {
            var key = PasswordResetHelper.GetPasswordResetKey("Dr Jane Test", 12345);

            Assert.Equal(same, key == PasswordResetHelper.GetPasswordResetKey(name, 12345));
        }
    }
}
