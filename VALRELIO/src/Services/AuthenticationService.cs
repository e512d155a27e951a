/*
 * Stores and checks the password against the first User row, creating that row on the first
 * SetPassword. SetPassword draws a fresh random salt, hashes it with the password and saves.
 * Authenticate recomputes the hash from the stored salt and compares. Both methods share one
 * context created with the service, so Authenticate sees the row SetPassword changed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using log4net;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Keeps the examiner's password as a salted hash in the User row, and checks a password
    /// against it.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ValrelioContext context;

        public AuthenticationService()
        {
            context = new ValrelioContext();
        }

        public void SetPassword(string password)
        {
            Log.Debug("START");
            var user = context.Users.FirstOrDefault() ?? context.Users.Add(new User());
            // Sixteen bytes from the cryptographic generator, new on every call, so setting the
            // same password twice stores two different hashes.
            var salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            // The Base64 text of the salt (24 characters for 16 bytes) is both what is stored and
            // what Hash joins to the password.
            user.Salt = Convert.ToBase64String(salt);
            user.PasswordHash = Hash(user.Salt, password);
            context.SaveChanges();
            Log.Debug("END");
        }

        /// <summary>
        /// False while no password is set
        /// </summary>
        public bool Authenticate(string password)
        {
            var user = context.Users.FirstOrDefault();
            // With no User row the result is false without hashing. Otherwise the two Base64
            // strings must match exactly.
            return user != null && user.PasswordHash == Hash(user.Salt, password);
        }

        private static string Hash(string salt, string password)
        {
            using (var sha = SHA256.Create())
            {
                // SHA-256 of the UTF-8 bytes of the salt followed by the password gives 32 bytes,
                // stored as 44 Base64 characters. A null password concatenates as empty text, so
                // it hashes the same as "".
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password)));
            }
        }
    }
}
