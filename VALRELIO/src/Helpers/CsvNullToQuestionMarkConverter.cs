/*
 * For writing, hands the string "?" to the default converter in place of a null member value, and
 * passes every other value to it unchanged.
 */
using log4net;
using System;
using System.Reflection;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

//Converter to display "?" when null is passed instead of "" (default behaviour)
namespace VALRELIO.Helpers
{
    public class CsvNullToQuestionMarkConverter : DefaultTypeConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            Log.Debug("START value: "+value);
            // Only null is replaced; an empty string still goes to the base converter as it is.
            if (value == null)
            {
                Log.Debug("END");
                return base.ConvertToString("?", row, memberMapData);
            }

            Log.Debug("END");
            return base.ConvertToString(value, row, memberMapData);
        }

    }
}
