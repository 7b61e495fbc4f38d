namespace Data
{
    /// <summary>
    /// Class used to encrypt the Limited Edition core license file.
    /// </summary>
    public class EncryptionKey
    {
        /// <summary>
        /// Constructor for the Encryption Key class
        /// </summary>
        /// <param name="key">
        /// The key used to encrypt the files.
        /// </param>
        public EncryptionKey(string key)
        {
            this.Key = key;
        }

        /// <summary>
        /// Gets the key used to encrypt the files.
        /// </summary>
        public string Key { get; private set; }
    }
}
