namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A licence row.
    /// </summary>
    public class DbLicense
    {
        public int Id { get; set; }
    }
}
