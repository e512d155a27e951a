namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A comparison group of results.
    /// </summary>
    public class CompGroup
    {
        public int Id { get; set; }
    }
}
