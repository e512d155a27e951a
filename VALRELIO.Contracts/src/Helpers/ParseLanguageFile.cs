using System.Globalization;
using System.Linq;

namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// Reads what a language's name says about it.
    /// </summary>
    public static class ParseLanguageFile
    {
        /// <summary>
        /// Gets the culture whose English or native name is the language's name, or the
        /// invariant culture when none is
        /// </summary>
        public static CultureInfo GetCulture(string language)
        {
            return CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                       .FirstOrDefault(c => c.EnglishName == language || c.NativeName == language)
                   ?? CultureInfo.InvariantCulture;
        }
    }
}
