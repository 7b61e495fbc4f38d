/*
 * Encrypts and decrypts passwords by resolving an EncryptionWriter or EncryptionReader from the
 * Unity container for each call. Null or empty input skips the cipher and yields an empty string.
 * Any cipher failure is rethrown wrapped with a message naming the operation.
 */
using Unity;
using System;

namespace Services
{
	public static class EncryptionHelper
	{
		public static string GetEncryptedPassword(string password, IUnityContainer container)
		{
			string encryptedPassword = string.Empty;
			// This resolve runs before the try, so a container failure surfaces unwrapped.
			EncryptionWriter ew = container.Resolve<EncryptionWriter>();
			try
			{
				if (!string.IsNullOrEmpty(password))
				{
					encryptedPassword = ew.GetSymmetricData(password, EncryptionOperation.Encrypt);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error occurred while encrypting the password.", ex);
			}
			return encryptedPassword;
		}

		public static string GetDecryptedPassword(string encryptedPassword, IUnityContainer container)
		{
			string decryptedPassword = string.Empty;
			EncryptionReader er = container.Resolve<EncryptionReader>();
			try
			{
				if (!string.IsNullOrEmpty(encryptedPassword))
				{
					// The default overload reads Base64 with Unicode text, the same format
					// GetSymmetricData produces when encrypting, so the two helpers round-trip.
					decryptedPassword = er.GetSymmetricStreamFromValue
						(encryptedPassword, EncryptionOperation.Decrypt).ReadToEnd();
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error occurred while decrypting the password.", ex);
			}
			return decryptedPassword;
		}
	}
}
