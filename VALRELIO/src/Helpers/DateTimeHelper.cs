/*
 * Gives the current local date as a yyMMdd stamp for file names, without time of day.
 */
using System;
using System.Globalization;

namespace VALRELIO.Helpers
{
    public static class DateTimeHelper
    {
		public static string CurrentTimeForFileName
		{
			get { return DateTime.Now.ToString( "yyMMdd", CultureInfo.InvariantCulture ); }
		}
    }
}
