/*
 * Encrypts or decrypts text read from a stream, a file or a string, returning the result inside a
 * StringReader. Every call builds a new Rijndael Symmetric keyed from the injected EncryptionKey's
 * hex key. Encryption emits Base64, or hex when requested, and decryption expects that same form
 * back.
 */
using System;
using System.IO;
using Common;
using Data;
using Unity;

namespace Services
{
	using Common.Encryption;

	public class EncryptionReader
	{
		private IUnityContainer _container;
		private EncryptionKey _key;

		public EncryptionReader(IUnityContainer container, EncryptionKey key)
		{
			_container = container;
			_key = key;
		}

		public StringReader GetSymmetricStreamFromStream(Stream stream, EncryptionOperation op)
		{
			StringReader data = null;
			// Passing true lets the reader pick the encoding from a byte order mark; disposing the
			// reader also closes the caller's stream.
			using (StreamReader sr = new StreamReader(stream, true))
			{
				var text = sr.ReadToEnd();
				data = GetStreamFromDataInternal(text, op);
			}
			return data;
		}

		public StringReader GetSymmetricStreamFromFile(String path, EncryptionOperation op)
		{
			StringReader data = null;

			using (StreamReader sr = new StreamReader(path, true))
			{
				var text = sr.ReadToEnd();
				data = GetStreamFromDataInternal(text, op);
			}

			return data;
		}

		/// <summary>
		/// This serves both the stream and the file readers. Encryption builds Data without passing
		/// the Unicode encoding, while decryption sets it; GetSymmetricStreamFromValue passes
		/// Unicode in both directions.
		/// </summary>
		private StringReader GetStreamFromDataInternal(string data, EncryptionOperation op)
		{
			var sym = new Symmetric(Symmetric.Provider.Rijndael);
			sym.Key.Hex = _key.Key;

			var unicode = new System.Text.UnicodeEncoding();
			StringReader reader = null;

			switch (op)
			{
				case EncryptionOperation.Encrypt:
					var es = sym.Encrypt(new Data(data));
					reader = new StringReader(es.Base64);
					break;
				case EncryptionOperation.Decrypt:
					var ds = sym.Decrypt(new Data { Base64 = data, Encoding = unicode });
					reader = new StringReader(ds.Text);
					break;
			}
			// This is null when op matches neither case.
			return reader;
		}

		public StringReader GetSymmetricStreamFromValue(string value, EncryptionOperation op)
		{
			// Base64 is the default, which pairs with EncryptionWriter.GetSymmetricData.
			return GetSymmetricStreamFromValue(value, op, false);
		}

		public StringReader GetSymmetricStreamFromValue(string value, EncryptionOperation op, bool useHexString)
		{
			var sym = new Symmetric(Symmetric.Provider.Rijndael);
			sym.Key.Hex = _key.Key;

			var unicode = new System.Text.UnicodeEncoding();
			StringReader reader = null;

			using  (StringReader sread = new StringReader(value))
			{
				var text = sread.ReadToEnd();

				switch (op)
				{
					case EncryptionOperation.Encrypt:
						var es = sym.Encrypt(new Data(text, unicode));						
						// The flag selects the ciphertext text form, and decryption must receive
						// the same flag to parse it back.
						reader = new StringReader(useHexString ? es.Hex : es.Base64);
						break;
					case EncryptionOperation.Decrypt:
						var text64 = useHexString ? new Data { Hex = text, Encoding = unicode } :
							new Data { Base64 = text, Encoding = unicode };
						var ds = sym.Decrypt(text64);
						reader = new StringReader(ds.Text);
						break;
				}
			}
			
			return reader;
		}
	}
}
