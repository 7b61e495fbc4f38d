/*
 * Applies Rijndael encryption or decryption with the injected hex key. One path writes a
 * transformed stream to a file as Base64 text. The other transforms a string, returning Base64
 * ciphertext or Unicode plaintext.
 */
using System;
using Common;
using Unity;
using System.Security.Cryptography;
using Data;
using System.IO;

namespace Services
{
	using Common.Encryption;

	public class EncryptionWriter
	{
		private IUnityContainer _container;
		private EncryptionKey _key;

		public EncryptionWriter(IUnityContainer container, EncryptionKey key)
		{
			_container = container;
			_key = key;
		}

		/// <summary>
		/// Writes data to a specified file
		/// </summary>
		/// <param name="path">Full path to the file</param>
		/// <param name="data">Ojbect that contains the data to encrypt or decrypt</param>
		/// <param name="op">The operation to perform on the data, in this case encryption or decryption only</param>
		public void WriteSymmetricData(String path, Stream data, EncryptionOperation op)
		{
			var sym = new Symmetric(Symmetric.Provider.Rijndael);
			sym.Key.Hex = _key.Key;
			var unicode = new System.Text.UnicodeEncoding();

			Stream result = null;

			switch (op)
			{
				case EncryptionOperation.Encrypt:
					result = sym.Encrypt(data);
					break;
				case EncryptionOperation.Decrypt:
					result = sym.Decrypt(data);
					break;
			}

			// saving to file
			byte[] buffer = new byte[3 * 1024];
			// ToArray copies the whole result regardless of its current position, so the copy can
			// be read from its start.
			using (MemoryStream ms = new MemoryStream(((MemoryStream)result).ToArray()))
			{
				// FileMode.Create replaces any existing file at path.
				using (FileStream fs = new FileStream(path, FileMode.Create))
				{
					using (var encoded = new Common.ToBase64Stream(fs, System.Text.Encoding.Unicode,PaddingMode.None))
					{
						ms.Seek(0, SeekOrigin.Begin);
						// Each full 3072-byte chunk is a whole number of 3-byte Base64 groups,
						// giving 4096 characters, so only the last chunk can be partial.
						int read = ms.Read(buffer, 0, 3 * 1024);
						while (read > 0)
						{
							encoded.Write(buffer, 0, read);
							read = ms.Read(buffer, 0, 3 * 1024);
						}
						encoded.Flush();
					}
				}
			}
		}

		/// <summary>
		/// This mirrors GetSymmetricStreamFromValue with Base64, so each method can reverse the
		/// other's output. If op matches neither case, both switches fall through and the empty
		/// string is returned.
		/// </summary>
		public String GetSymmetricData(string dataString, EncryptionOperation op)
		{
			string result = string.Empty;
			var sym = new Symmetric(Symmetric.Provider.Rijndael);
			sym.Key.Hex = _key.Key;

			var unicode = new System.Text.UnicodeEncoding();

			Data iClear = null;
			Data oCrypt = null;

			switch (op)
			{
				case EncryptionOperation.Encrypt:
					iClear = new Data(dataString, unicode);
					oCrypt = sym.Encrypt(iClear);
					break;
				case EncryptionOperation.Decrypt:
					iClear = new Data { Base64 = dataString, Encoding = unicode };
					oCrypt = sym.Decrypt(iClear);
					break;
			}

			// A second switch picks the output form: Base64 for ciphertext, decoded text for
			// plaintext.
			switch (op)
			{
				case EncryptionOperation.Encrypt:
					result = oCrypt.Base64;
					break;
				case EncryptionOperation.Decrypt:
					result = oCrypt.Text;
					break;
			}
			return result;
		}

	}
}
