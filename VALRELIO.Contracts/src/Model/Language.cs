namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A test language. Its Name is the folder name of its images; exactly one is the default.
    /// </summary>
    public class Language
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public bool IsRightToLeft { get; set; }

        /// <summary>
        /// Gets or sets whether the language has its own sub-instruction images
        /// </summary>
        public bool IsTranslatedSubInstructions { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
