using System.Linq;

namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// Formats values for the log.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Joins the items with ", ", writing "null" for a missing one
        /// </summary>
        public static string GetStringFromList(params object[] items)
        {
            return string.Join(", ", items.Select(i => i == null ? "null" : i.ToString()));
        }
    }
}
