using System.Reflection;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using log4net;

namespace VALRELIO.Helpers
{
  public class CsvEducationConverter : DefaultTypeConverter
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Convert from object to string
    /// Set a non integer value for Other, since this is the default value
    /// </summary>
    public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
    {
      Log.Debug("START");

      Education education;

      // value must not be null. Other is written as "?", which ConvertFromString maps back to
      // Other.
      if (System.Enum.TryParse<Education>(value.ToString(), out education))
      {
        if (education == Education.Other)
        {
          Log.Debug("END");
          return base.ConvertToString("?", row, memberMapData);
        }
      }
      Log.Debug("END");

      return base.ConvertToString(value, row, memberMapData);
    }

    public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
    {
      Log.Debug("START");

      // Handle invalid values
      if (text.Equals("?"))
      {
        Log.Debug("END");
        return Education.Other;
      }

      // Text is matched against each member's display text, not its name, with an exact
      // case-sensitive comparison; the first match wins.
      foreach (Education et in System.Enum.GetValues(typeof (Education)))
      {
        // Get the enum description from the value
        string description = et.GetDisplayAttribute();
        if (description.Equals(text))
        {
          Log.Debug("END");
          return et;
        }
      }

      // Return Other for any other value
      Log.Debug("END");
      // Any unrecognised text, including empty, becomes Other rather than failing the record.
      return Education.Other;
    }
  }
}
