namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A category of comparison groups.
    /// </summary>
    public class Category
    {
        public int Id { get; set; }
    }
}
