/*
 * Declares reading the encrypted config file and writing the current License back to it in
 * encrypted form, using the given file details.
 */
using Licensing.Extensions;
using Licensing.Model;
using Licensing.Helpers;
using System.Security.Cryptography;
using log4net;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Resources;

namespace Licensing.Services
{
    public interface IFileEncryption
    {
        EncryptedFileInfo EncryptedFileInfo { get; set; }
        License License { get; set; }

        string ReadConfigFile();

        void EncryptAndWriteFile();
    }

}
