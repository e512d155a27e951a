using System.ComponentModel.DataAnnotations;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// Gender of a patient; a CSV backup writes "?" for Other.
    /// </summary>
    public enum Gender
    {
        Other,
        Male,
        Female
    }
}
