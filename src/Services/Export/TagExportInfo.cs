/*
 * Holds one tag together with a copy of its ContextRef, Data, hidden and overridden flags and
 * Precision, all read once when the object is built. TagSnapshotContainer later writes these
 * values back to the tag.
 */
using EnsureThat;
using Data;

namespace Services.Export
{
    internal sealed class TagExportInfo
    {
        public TagExportInfo(IXbrlTag tag)
        {
            Ensure.That(tag, "tag").IsNotNull();

            Tag = tag;
            ContextRef = tag.ContextRef;
            Data = tag.Data;
            IsHidden = tag.IsHidden;
            IsOverridden = tag.IsOverridden;
            Precision = tag.Precision;
        }

        public IXbrlTag Tag { get; }
        public string ContextRef { get; }
        public IGenericDataObject Data { get; }
        public bool IsHidden { get; }
        public bool IsOverridden { get; }
        public int Precision { get; }
    }
}
