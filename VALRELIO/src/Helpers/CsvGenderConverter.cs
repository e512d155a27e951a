using System.Reflection;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using VALRELIO.Contracts.Model;
using log4net;

namespace VALRELIO.Helpers
{
  public class CsvGenderConverter : DefaultTypeConverter
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Convert from object to string
    /// Set a non integer value for Other, since this is the default value
    /// </summary>
    public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
    {
      Log.Debug("START");

      Gender gender;

      // value must not be null. Other is written as "?" so that ConvertFromString reads it back as
      // Other.
      if (System.Enum.TryParse<Gender>(value.ToString(), out gender))
      {
        if (gender == Gender.Other)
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
        return Gender.Other;
      }

      Gender gender;

      // Names and integer strings both parse, case-sensitively; an integer string that matches no
      // member still succeeds.
      if (System.Enum.TryParse<Gender>(text, out gender))
      {
        Log.Debug("END");
        return gender;
      }

      // Return Other for any other value
      Log.Debug("END");
      // Any unrecognised text, including empty, becomes Other rather than failing the record.
      return Gender.Other;
    }
  }
}
