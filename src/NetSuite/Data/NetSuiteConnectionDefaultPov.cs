/*
 * Point-of-view entry that adds a display label and a path to the base prefix and dimension type.
 * The base constructor checks the prefix first, and then this constructor rejects a null label or
 * path.
 */
using EnsureThat;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Data
{
    public class NetSuiteConnectionDefaultPov : NetSuitePov
    {
        public NetSuiteConnectionDefaultPov(string label, string path, string dataObjectPrefix,
            NetSuiteDimensionType dimensionType) :
            base(dataObjectPrefix, dimensionType)
        {
            Ensure.That(label, nameof(label)).IsNotNull();
            Ensure.That(path, nameof(path)).IsNotNull();
            Label = label;
            Path = path;
        }

        public string Label { get; }
        public string Path { get; }
    }
}
