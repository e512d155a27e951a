using System;
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// Writes the date and time of a log to its CSV file with milliseconds.
    /// </summary>
    public class ScreenLogDateConverter : DefaultTypeConverter
    {
        public const string FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

        public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            return ((DateTime)value).ToString(FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
