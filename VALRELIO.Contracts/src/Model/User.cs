namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// The examiner whose password guards the test administration. Only a hash of the password
    /// is kept.
    /// </summary>
    public class User
    {
        public int Id { get; set; }

        public string PasswordHash { get; set; }

        public string Salt { get; set; }
    }
}
