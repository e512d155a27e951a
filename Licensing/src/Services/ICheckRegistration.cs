/*
 * Declares the registration operations the program calls: validating stored license files,
 * converting an old license, saving a new license and writing an uninstall code.
 */
using log4net;
using System;
using System.Security.Cryptography;
using Licensing.Model;
using VALRELIO.Contracts.Resources;
using Licensing.Helpers;
using VALRELIO.Contracts.Helpers;

namespace Licensing.Services
{
	public interface ICheckRegistration
	{
		License ConvertFromOldLicense();

		LicenseStatus ValidateLicenseFromFile(bool oldLicense = false);
        bool LicenseFilesExist(bool oldLicense = false);
		DateTime WmtExpiryDate { get; }
		string GetUntrimmedPsychName();

		string CreateAndWriteUninstallCode();

		LicenseStatus SaveLicense(string psychName, int sessionId, string regCode, int key);
    }
}
