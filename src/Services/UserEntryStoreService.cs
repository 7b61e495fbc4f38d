/*
 * Keeps arbitrary objects in memory by string key for as long as the instance lives. There is no
 * locking around the dictionary. Null data is refused with false, and storing under an existing
 * key replaces the old value. A retrieve of an absent key gives null, and deleting an absent key
 * does nothing.
 */
using System.Collections.Generic;
using Services.Interfaces;

namespace Services
{
    internal sealed class UserEntryStoreService : IUserEntryStoreService
    {
        #region Private members

        private readonly Dictionary<string, object> _storage;

        #endregion
        #region Constructor

        public UserEntryStoreService()
        {
            _storage = new Dictionary<string, object>();
        }

        #endregion
        #region IUserEntryStoreService Members        

        public bool StoreItem(string key, object data)
        {
            // Because null is never stored, a null from RetrieveItem always means the key is
            // absent.
            if (data == null)
            {
                return false;
            }

            // Both branches end with the key mapped to data; this is equivalent to assigning via
            // the indexer alone.
            if (!_storage.ContainsKey(key))
            {
                _storage.Add(key, data);
            }
            else
            {
                _storage[key] = data;
            }

            return true;
        }

        public object RetrieveItem(string key)
        {
            if (!_storage.ContainsKey(key))
            {
                return null;
            }

            return _storage[key];
        }

        public void DeleteItem(string key)
        {
            _storage.Remove(key);            
        }

        public bool ItemExists(string key)
        {
            return _storage.ContainsKey(key);
        }

        #endregion
    }
}
