namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A WMT dummy name row.
    /// </summary>
    public class WmtDummyName
    {
        public int Id { get; set; }
    }
}
