/*
 * Maps sheet numbers to names as a read-only dictionary and also keeps a case-insensitive set of
 * the names. ContainsName can therefore test a name in constant time regardless of letter case.
 * Add and Inject are the only members that change it.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Extensions;

namespace Common.Collections
{
    public sealed class SheetsInfo : IReadOnlyDictionary<int, string>
    {
        private readonly Dictionary<int, string> _nameByNumber = new Dictionary<int, string>();

        private readonly ISet<string> _names =
            new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        public void Add(int number, string name)
        {
            // A repeated number replaces its name in the map, while the name set only ever grows.
            _nameByNumber[number] = name;
            _names.Add(name);
        }

        public int Count => _nameByNumber.Count;

        public bool ContainsName(string name) =>
            _names.Contains(name);

        public IEnumerator<KeyValuePair<int, string>> GetEnumerator()
        {
            return _nameByNumber.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool ContainsKey(int key)
        {
            return _nameByNumber.ContainsKey(key);
        }

        public bool TryGetValue(int key, out string value)
        {
            return _nameByNumber.TryGetValue(key, out value);
        }

        public string this[int key] => _nameByNumber[key];

        public IEnumerable<int> Keys => _nameByNumber.Keys;

        public IEnumerable<string> Values => _nameByNumber.Values;

        public void Inject(SheetsInfo other)
        {
            // Copies each entry of other through Add, so a number present in both ends up with the
            // name from other.
            foreach (var (number, name) in other)
            {
                Add(number, name);
            }
        }
    }
}
