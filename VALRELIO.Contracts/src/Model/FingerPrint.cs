using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;
using System.Text;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// What identifies this machine and user, and the licence file keys made from it. Rows keep
    /// the fingerprints seen, so a key that no longer fits can be traced.
    /// </summary>
    public class FingerPrint
    {
        private const string FAST_MACHINE_SALT = "VALRELIO_FAST_MACHINE";
        private static FingerPrint _instance;

        public int Id { get; set; }

        public DateTime CreatedDate { get; set; }

        public string CpuId { get; set; }

        public string BiosId { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Gets the fingerprint of this machine and user, read once from what the framework
        /// reports
        /// </summary>
        public static FingerPrint Instance
        {
            get
            {
                return _instance ?? (_instance = new FingerPrint
                {
                    CpuId = Environment.ProcessorCount + "|" + Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"),
                    BiosId = Environment.MachineName,
                    UserId = Environment.UserDomainName + "\\" + Environment.UserName,
                    CreatedDate = DateTime.Now
                });
            }
        }

        [NotMapped]
        public LicFileEncKey MachineCodeEncKey
        {
            get { return new LicFileEncKey(Hash(CpuId + BiosId), EncKeyTypes.MachineCode); }
        }

        [NotMapped]
        public LicFileEncKey UserCodeEncKey
        {
            get { return new LicFileEncKey(Hash(UserId), EncKeyTypes.UserCode); }
        }

        [NotMapped]
        public LicFileEncKey SaltedFastMachineCodeEncKey
        {
            get { return new LicFileEncKey(Hash(BiosId + FAST_MACHINE_SALT), EncKeyTypes.StaticMultipleLocations); }
        }

        private static string Hash(string text)
        {
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
            }
        }
    }
}
