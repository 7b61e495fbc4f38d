/*
 * Holds an immutable user name and password, checked once on construction: the user name must not
 * be null, empty or whitespace, but the password only has to be non-null, so an empty password is
 * accepted.
 */
using EnsureThat;

namespace Essbase.Data.Web.Internal
{
    internal sealed class Credentials
    {
        public Credentials(string userName, string password)
        {
            Ensure.That(userName, nameof(userName)).IsNotNullOrWhiteSpace();
            Ensure.That(password, nameof(password)).IsNotNull();

            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public string Password { get; }
    }
}
