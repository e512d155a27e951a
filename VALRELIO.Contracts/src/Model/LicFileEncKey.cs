namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A key the licence file may be encrypted with.
    /// </summary>
    public class LicFileEncKey
    {
        public LicFileEncKey(string encKey, EncKeyTypes encKeyType)
        {
            EncKey = encKey;
            EncKeyType = encKeyType;
        }

        public string EncKey { get; set; }

        public EncKeyTypes EncKeyType { get; set; }
    }
}
