namespace Services.Interfaces
{
    /// <summary>
    /// Service for remembering user inputs and persisting them on disk
    /// </summary>
    public interface IUserEntryStoreService
    {
        /// <summary>
        /// Stores a specified entry (user input, settings etc.) on disk if it doesn't already exist
        /// </summary>
        /// <param name="key">Access key for the specified data</param>
        /// <param name="data">Data to persist on disk</param>
        /// <returns>True if the item was successfully add, false if there was already an entry associated with the specified key or if any other exception occurred</returns>
        bool StoreItem(string key, object data);

        /// <summary>
        /// Retrieves a user data entry from the disk repository
        /// </summary>
        /// <param name="key">Access key for the specified entry</param>
        /// <returns>Entry for the specified key if it exists on disk, null if there is no entry, another type if the entry couldn't be successfully deserialized</returns>
        object RetrieveItem(string key);

        /// <summary>
        /// Deletes the specified entry from disk
        /// </summary>
        /// <param name="key">Access key for the specified entry</param>
        void DeleteItem(string key);

        /// <summary>
        /// Checks whether an item exists in the underlying data store
        /// </summary>
        /// <param name="key">Entry key</param>
        /// <returns>True if there is an entry associated with the specified key, false otherwise</returns>
        bool ItemExists(string key);
    }
}
