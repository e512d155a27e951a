/*
 * Holds the paths for one encrypted license and the current encryption key; AESEncryption reads
 * and updates it.
 */
namespace Licensing.Model
{
    public partial class EncryptedFileInfo
    {

        /// <summary>
        /// Prepended to the key before shuffling and stripped after deshuffling.
        /// </summary>
        public const string EncKeySalt = "1234567890123456789012345678901234567890";
        /// <summary>
        /// Shuffle seed; writing and reading must use the same value.
        /// </summary>
        public const int SHUFFLE_KEY_FOR_ENCKEY_FILE = 84920482;

        public string TempFile { get; private set; }
        public string OutputFile { get; private set; }
        public string EncryptKeyFile { get; private set; }
        public string DuplicateEncryptKeyFile { get; private set; }
        /// <summary>
        /// Settable, because the constructor and DecryptFile both replace it.
        /// </summary>
        public string EncryptKey { get; set; }

        public EncryptedFileInfo(string tempFile, string outputFile, string encryptKeyFile, string duplicateEncryptKeyFile)
        {
            TempFile = tempFile;
            OutputFile = outputFile;
            EncryptKeyFile = encryptKeyFile;
            DuplicateEncryptKeyFile = duplicateEncryptKeyFile;
        }
    }
}
