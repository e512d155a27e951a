namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A word recalled that is not a word of the test, with how often it was said.
    /// </summary>
    public abstract class WmtIntrusion
    {
        public int Id { get; set; }

        public string Word { get; set; }

        public int Count { get; set; }
    }
}
