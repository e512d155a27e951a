namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A name shown in place of a real word, per language; user-created ones get an image.
    /// </summary>
    public class DummyName
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsUserCreated { get; set; }

        public virtual Language Language { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
