using System;

namespace Licensing.Model
{
    public abstract class ExpiryLicenseProperty : LicenseProperty
    {
        /// <summary>
        /// Value is calculated from ExpiryDate
        /// ddd => number of days since January 1st yyyy where y is last 2 digits of year
        /// e.g. if ExpiryDate is 2015/12/01 then ddd = 334 and Value = "15334"
        /// </summary>
        public DateTime ExpiryDate { get; set; }

        public override string Value
        {
            get
            {
                var expDate = ExpiryDate;
                // DateTime.MinValue means no expiry date, and gives a null Value.
                if (expDate != DateTime.MinValue)
                {
                    if (expDate.Year < 2000 || expDate.Year > 2100)
                        throw new InvalidOperationException("Year Out Of Range");

                    var jan1 = new DateTime(expDate.Year, 1, 1);
                    // Convert.ToInt32 rounds, so a time past midday counts as the next day.
                    // Example: 2016/03/01 gives 31 + 29 = 60 days, so Value is "1660".
                    var days = Convert.ToInt32((expDate - jan1).TotalDays);
                    if(days > 365)
                        throw new InvalidOperationException("Error calculating Expiry Date");

                    //remove leading zeros
                    //and convert to string
                    return ExpiryDate.ToString("yy") + days.ToString();
                }
                return null;
            }
            // Value is always derived; set ExpiryDate instead.
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The first two digits are the year in the 2000s and the rest is the day offset. Example:
        /// 1660 gives 2016/01/01 plus 60 days, which is 2016/03/01. A two-digit value gives January
        /// 1st of that year.
        /// </summary>
        public static DateTime GetExpiryDateFromValue(uint value)
        {
            var valStr = value.ToString();
            var year = "20" + valStr.Substring(0, 2);
            var days = valStr.Substring(2, valStr.Length - 2);
            if (!String.IsNullOrEmpty(days))
            {
                return new DateTime(Int32.Parse(year), 1, 1).AddDays(Int32.Parse(days));
            }
            return new DateTime(Int32.Parse(year), 1, 1);

        }

        public ExpiryLicenseProperty()
        {
        }

        public ExpiryLicenseProperty(DateTime expiryDate)
        {
            ExpiryDate = expiryDate;
        }
    }
}
