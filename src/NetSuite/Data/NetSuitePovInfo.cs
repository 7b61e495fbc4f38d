/*
 * Pairs an integer id with a name that must not be null, empty or whitespace.
 */
using EnsureThat;

namespace NetSuite.Data
{
    public class NetSuitePovInfo
    {
        public int ID { get; }
        public string Name { get; }

        public NetSuitePovInfo(int id, string name)
        {
            Ensure.That(name, nameof(name)).IsNotNullOrWhiteSpace();
            ID = id;
            Name = name;
        }
    }
}
