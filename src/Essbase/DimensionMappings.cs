/*
 * Keeps a two-way map between configuration keys and dimension unique names in two dictionaries
 * that Add and Clear update together. Lookups in either direction return an empty string on a
 * miss.
 */
using System.Collections.Generic;

using Common;
using Common.Extensions;

namespace Essbase
{
    public sealed class DimensionMappings
    {
        public IReadOnlyDictionary<string, string> UniqueNameByConfigKey => this._uniqueNameByConfigKey;

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each config key and each
        /// unique name can be added only once, and matching is case-sensitive.
        /// </summary>
        public void Add(string configKey, string uniqueName)
        {
            this._uniqueNameByConfigKey.Add(configKey, uniqueName);
            this._configKeyUniqueName.Add(uniqueName, configKey);
        }

        public string GetUniqueName(string configKey) =>
            this.UniqueNameByConfigKey.TryGetValue(configKey, out var value) ? value : string.Empty;

        public string GetConfigKey(string uniqueName) =>
            this._configKeyUniqueName.TryGetValue(uniqueName, out var value) ? value : string.Empty;

        public void Clear()
        {
            this._uniqueNameByConfigKey.Clear();
            this._configKeyUniqueName.Clear();
        }

        public IReadOnlyCollection<string> UniqueNames => this._uniqueNameByConfigKey.Values;

        /// <summary>
        /// Goes through Add, so an entry whose key or name is already present throws.
        /// </summary>
        public void Inject(DimensionMappings source)
        {
            foreach (var (configKey, name) in source.UniqueNameByConfigKey)
            {
                Add(configKey, name);
            }
        }

        public bool IsNotEmpty() => this._uniqueNameByConfigKey.IsNotEmpty();

        private readonly Dictionary<string, string> _configKeyUniqueName =
            new Dictionary<string, string>();

        private readonly Dictionary<string, string> _uniqueNameByConfigKey =
            new Dictionary<string, string>();
    }
}
