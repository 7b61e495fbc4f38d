/*
 * Immutable user name and password pair that converts explicitly, in both directions, to and from
 * WCF ClientCredentials.
 */
using System.ServiceModel.Description;

namespace NetSuite.Data
{
    public class Credentials
    {
        public Credentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public string Password { get; }

        /// <summary>
        /// Convert Credentials to internal ClientCredentials.
        /// </summary>
        public static explicit operator ClientCredentials(Credentials self)
        {
            // The nested initializer fills the UserName credential object that the new
            // ClientCredentials already holds rather than assigning a new one; a null argument
            // throws on the first read of self.
            return new ClientCredentials
            {
                UserName =
                {
                    UserName = self.UserName,
                    Password = self.Password
                }
            };
        }

        /// <summary>
        /// Convert internal ClientCredentials to Credentials.
        /// </summary>
        public static explicit operator Credentials(ClientCredentials clientCredentials)
        {
            // Reads only the user name pair, so any other credential kinds on the source are
            // dropped.
            return new Credentials(clientCredentials.UserName.UserName, clientCredentials.UserName.Password);
        }
    }
}
