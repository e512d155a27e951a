/*
 * Turns a CSV field into a decimal for CsvHelper. It tries the current culture first and, if that
 * fails, tries each of four decimal separators in turn. Only unsigned digits with at most one
 * separator are accepted. Text that none of these attempts can read, including null or empty text,
 * ends in an ArgumentException.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace VALRELIO.Helpers
{
    public class CsvDecimalCultureConverter : DefaultTypeConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            Log.Debug("START text: " + text ?? "null");

            // Decimal.MinValue marks "not parsed". NumberStyles.AllowDecimalPoint refuses a sign,
            // so no accepted text can yield this negative value.
            decimal val = Decimal.MinValue;

            try
            {
                var culture = CultureInfo.CurrentCulture;

                //Default parse
                if (!Decimal.TryParse(text, NumberStyles.AllowDecimalPoint, culture, out val))
                {

                    // These are tried in order and the first that reads the whole text wins. Under
                    // a culture using ".", "3,5" fails the culture parse and the "." entry, then
                    // the "," entry reads it as 3.5.
                    List<String> posibleSeparators = new List<String>();
                    posibleSeparators.Add(".");
                    posibleSeparators.Add(",");
                    posibleSeparators.Add("·");
                    posibleSeparators.Add("'");

                    NumberFormatInfo decCustomFormat = new NumberFormatInfo();
                    foreach (String decSep in posibleSeparators)
                    {

                        decCustomFormat.NumberDecimalSeparator = decSep;

                        if (Decimal.TryParse(text, NumberStyles.AllowDecimalPoint, decCustomFormat, out val))
                        {
                            break;
                        }
                        // A failed TryParse leaves 0 in val: put the marker back so that text no
                        // separator reads is refused below instead of read as 0.
                        val = Decimal.MinValue;
                    }

                }

            }
            catch (Exception e)
            {
                Log.Error("Error parsing text: " + text, e);
            }

            // This check is also reached after a caught exception, so every failure reaches the
            // caller as an ArgumentException.
            if (val == Decimal.MinValue)
            {
                throw new ArgumentException("Can't parse string to decimal of: " + text);
            }

            Log.Debug("END val: " + val);
            return val;
        }
    }
}
