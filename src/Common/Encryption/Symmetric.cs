/*
 * Encrypts and decrypts with RijndaelManaged under the bytes in Key, for both Data wrappers and
 * streams. The Data overloads wrap their bytes in a MemoryStream and call the stream overloads.
 * The output holds a fresh IV of one block followed by the cipher text. Decryption therefore reads
 * exactly that many bytes before decrypting the rest, and the same Key must be used on both sides.
 */
using System.IO;
using System.Security.Cryptography;

namespace Common.Encryption
{
    /// <summary>
    /// Symmetric encryption with the key in Key. Each encryption draws a new initialisation vector
    /// and writes it ahead of the cipher text, where decryption reads it back.
    /// </summary>
    public sealed class Symmetric
    {
        public enum Provider
        {
            Rijndael
        }

        /// <summary>
        /// Rijndael is the one provider.
        /// </summary>
        public Symmetric(Provider provider)
        {
        }

        /// <summary>
        /// Key.Bytes must be 16, 24 or 32 bytes long when a call runs, because RijndaelManaged
        /// rejects other key lengths in CreateAlgorithm.
        /// </summary>
        public Data Key { get; } = new Data();

        public Data Encrypt(Data data)
        {
            using (var input = new MemoryStream(data.Bytes))
            {
                return new Data(((MemoryStream)Encrypt(input)).ToArray());
            }
        }

        public Data Decrypt(Data data)
        {
            using (var input = new MemoryStream(data.Bytes))
            {
                // Decrypt copies the input's Encoding onto the result; Encrypt does not.
                return new Data(((MemoryStream)Decrypt(input)).ToArray()) { Encoding = data.Encoding };
            }
        }

        public Stream Encrypt(Stream data)
        {
            using (var algorithm = CreateAlgorithm())
            {
                algorithm.GenerateIV();
                var result = new MemoryStream();
                result.Write(algorithm.IV, 0, algorithm.IV.Length);
                // leaveOpen is true, so disposing the CryptoStream writes the final padded block
                // without closing result, which is then rewound and returned.
                using (var crypto = new CryptoStream(result, algorithm.CreateEncryptor(), CryptoStreamMode.Write, true))
                {
                    data.CopyTo(crypto);
                }
                result.Position = 0;
                return result;
            }
        }

        public Stream Decrypt(Stream data)
        {
            using (var algorithm = CreateAlgorithm())
            {
                // BlockSize is given in bits; the default 128 gives a 16-byte IV, matching the
                // length Encrypt wrote ahead of the cipher text.
                var iv = new byte[algorithm.BlockSize / 8];
                if (data.Read(iv, 0, iv.Length) != iv.Length)
                {
                    throw new CryptographicException("The data is too short to hold an initialisation vector.");
                }
                algorithm.IV = iv;
                var result = new MemoryStream();
                using (var crypto = new CryptoStream(data, algorithm.CreateDecryptor(), CryptoStreamMode.Read, true))
                {
                    crypto.CopyTo(result);
                }
                result.Position = 0;
                return result;
            }
        }

        private SymmetricAlgorithm CreateAlgorithm()
        {
            return new RijndaelManaged { Key = Key.Bytes };
        }
    }
}
