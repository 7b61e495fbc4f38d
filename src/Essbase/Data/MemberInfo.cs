/*
 * Holds an immutable member label and path. Both must be non-null but may be empty, and
 * MappedValues is a shared instance with both parts empty.
 */
using System.Diagnostics;
using EnsureThat;

namespace Essbase.Data
{
    [DebuggerDisplay("Label={Label} Path={Path}")]
    internal sealed class MemberInfo
    {
        public static readonly MemberInfo MappedValues = new MemberInfo(string.Empty, string.Empty);

        public MemberInfo(string label, string path)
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
