/*
 * A named cell-text entry with a value, where equality and hashing look only at Name and
 * IsDefault. Two entries that differ only in Value are equal, so a set keeps just one of them.
 */
namespace HFM.Helpers
{
    using System;

    public class CellTextInfo : IEquatable<CellTextInfo>
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public bool IsDefault { get; private set; }

        public CellTextInfo()
        {
            this.IsDefault = false;
        }

        /// <summary>
        /// The default entry is always named "Value". A user entry also named "Value" still differs
        /// from it, because its IsDefault is false.
        /// </summary>
        public static CellTextInfo DefaultCellTextInfo(string valueForDefaultCellTextItem)
        {
            return new CellTextInfo
            {
                Name = "Value",
                IsDefault = true,
                Value = valueForDefaultCellTextItem
            };
        }

        bool IEquatable<CellTextInfo>.Equals(CellTextInfo other)
        {
            if (other == null)
            {
                return false;
            }

            return string.Equals(Name, other.Name, StringComparison.Ordinal) &&
                   IsDefault == other.IsDefault;
        }

        public override bool Equals(object obj)
        {
            return ((IEquatable<CellTextInfo>)this).Equals(obj as CellTextInfo);
        }

        public override int GetHashCode()
        {
            // Hashes the same fields that Equals compares, for example Name "Value" with IsDefault
            // true hashes the string "ValueTrue".
            return (Name + IsDefault).GetHashCode(); 
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
