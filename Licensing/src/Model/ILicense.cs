namespace Licensing.Model
{
	/// <summary>
	/// A licence that can tell whether it is in force.
	/// </summary>
	public interface ILicense
	{
		LicenseStatus Validate();
	}
}
