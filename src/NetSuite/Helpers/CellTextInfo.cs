/*
 * Pairs a name with a text value for a cell, with a flag marking the default entry that
 * DefaultCellTextInfo creates, whose name is always "Value".
 */
using System;

namespace NetSuite.Helpers
{
    public class CellTextInfo : IEquatable<CellTextInfo>
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public bool IsDefault { get; private set; }

        public CellTextInfo()
        {
            IsDefault = false;
        }

        public static CellTextInfo DefaultCellTextInfo(string valueForDefaultCellTextItem) =>
            new CellTextInfo() { Name = "Value", IsDefault = true, Value = valueForDefaultCellTextItem };

        /// <summary>
        /// Equality looks only at Name, compared ordinally, and IsDefault, and Value is ignored.
        /// Two items that differ only in Value are therefore equal, and GetHashCode uses the same
        /// two fields.
        /// </summary>
        bool IEquatable<CellTextInfo>.Equals(CellTextInfo other)
        {
            if (other == null)
            {
                return false;
            }

            return StringComparer.Ordinal.Equals(Name, other.Name) &&
                (IsDefault == other.IsDefault);
        }

        public override bool Equals(object obj) => ((IEquatable<CellTextInfo>)this).Equals(obj as CellTextInfo);

        public override int GetHashCode() => (Name + IsDefault.ToString()).GetHashCode();

        public override string ToString() => Name;
    }
}
