namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A WMT test language row.
    /// </summary>
    public class WmtLanguage
    {
        public int Id { get; set; }
    }
}
