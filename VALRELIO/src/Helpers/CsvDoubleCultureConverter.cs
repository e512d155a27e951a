/*
 * Reads a CSV field as a double for CsvHelper. It uses the current culture first, then falls back
 * to trying ".", ",", "·" and "'" as the decimal separator. Text that no attempt can parse, null
 * included, raises an ArgumentException rather than being returned.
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
    public class CsvDoubleCultureConverter : DefaultTypeConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            Log.Debug("START text: " + text ?? "null");

            // Double.MinValue serves as the unparsed marker. AllowDecimalPoint refuses a leading
            // minus, so a parsed value can never equal it.
            Double val = Double.MinValue;

            try
            {
                var culture = CultureInfo.CurrentCulture;

                //Default parse
                if (!Double.TryParse(text, NumberStyles.AllowDecimalPoint, culture, out val))
                {

                    List<String> posibleSeparators = new List<String>();
                    posibleSeparators.Add(".");
                    posibleSeparators.Add(",");
                    posibleSeparators.Add("·");
                    posibleSeparators.Add("'");

                    NumberFormatInfo decCustomFormat = new NumberFormatInfo();
                    foreach (String decSep in posibleSeparators)
                    {

                        decCustomFormat.NumberDecimalSeparator = decSep;

                        // Only a decimal point is allowed: exponents such as "1e5", signs and
                        // surrounding spaces make every attempt fail.
                        if (Double.TryParse(text, NumberStyles.AllowDecimalPoint, decCustomFormat, out val))
                        {
                            break;
                        }
                        // A failed TryParse leaves 0 in val: put the marker back so that text no
                        // separator reads is refused below instead of read as 0.
                        val = Double.MinValue;
                    }

                }

            }
            catch (Exception e)
            {
                Log.Error("Error parsing text: " + text, e);
            }

            // An exception logged in the catch block leaves the marker set, so it also ends here
            // as an ArgumentException.
            if (val == Double.MinValue)
            {
                throw new ArgumentException("Can't parse string to double of: " + text);
            }

            Log.Debug("END val: " + val);
            return val;
        }
    }
}
