using log4net;
using System;
using System.Globalization;
using System.Reflection;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace VALRELIO.Helpers
{
    /// <summary>
    /// Reads dates of a CSV backup, written in the running culture or the invariant one. An empty
    /// field or "?" is no date.
    /// </summary>
    public class CsvDateTimeConverter : DefaultTypeConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            Log.Debug("START text: " + text);
            if (string.IsNullOrWhiteSpace(text) || text.Trim() == "?")
                return null;

            DateTime val;
            if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out val) &&
                !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out val))
            {
                throw new ArgumentException("Can't parse string to date of: " + text);
            }
            Log.Debug("END val: " + val);
            return val;
        }
    }
}
