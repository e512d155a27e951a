using System.ComponentModel.DataAnnotations;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// Highest education of a patient. The display names are the texts a CSV backup holds.
    /// </summary>
    public enum Education
    {
        Other,
        [Display(Name = "Primary")]
        Primary,
        [Display(Name = "Secondary")]
        Secondary,
        [Display(Name = "Tertiary")]
        Tertiary
    }
}
