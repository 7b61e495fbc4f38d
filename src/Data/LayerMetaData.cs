/*
 * Holds an Item/Value string pair that is XAML-serializable, cloneable and compared by value.
 */
using System;
using Telerik.Windows.Documents.Model;

namespace Data
{
    public class LayerMetaData : ICloneable
    {
        #region Construction

        public LayerMetaData()
        {
            this.Item = string.Empty;
            this.Value = string.Empty;
        }

        public LayerMetaData(string item, string value)
        {
            // There is no null check here, but both values must be non-null for GetHashCode, which
            // calls GetHashCode on each.
            this.Item = item;
            this.Value = value;
        }

        #endregion

        #region Properties

        [XamlSerializable]
        public string Item { get; set; }
        [XamlSerializable]
        public string Value { get; set; }

        #endregion

        #region ICloneable implementation

        public object Clone()
        {
            return new LayerMetaData { Item = this.Item, Value = this.Value };
        }

        #endregion

        #region implementation

        public override int GetHashCode()
        {
            // XOR is symmetric, so ("a","b") and ("b","a") share a hash, though Equals still tells
            // them apart.
            return this.Item.GetHashCode() ^ this.Value.GetHashCode();
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as LayerMetaData);
        }

        public bool Equals(LayerMetaData other)
        {
            // String == compares ordinally, so "Tax" and "tax" are different.
            return other != null
                && this.Item == other.Item
                && this.Value == other.Value;
        }
        #endregion
    }
}
