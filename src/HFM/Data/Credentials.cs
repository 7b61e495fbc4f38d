/*
 * Holds a user name and password, with explicit casts to and from WCF ClientCredentials that go
 * through its UserName credential.
 */
using System.ServiceModel.Description;

namespace HFM.Data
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

		public static explicit operator ClientCredentials(Credentials self)
		{
			return new ClientCredentials
			{
				UserName =
				{
					UserName = self.UserName,
					Password = self.Password
				}
			};
		}

		public static explicit operator Credentials(ClientCredentials clientCredentials)
		{
			// Only the user name credential is read, so any other settings on the
			// ClientCredentials are not carried over.
			return new Credentials(clientCredentials.UserName.UserName, clientCredentials.UserName.Password);
		}
	}
}
