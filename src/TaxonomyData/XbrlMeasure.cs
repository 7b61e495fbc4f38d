/*
 * Bindable XBRL measure made of a raw Value plus an optional display name and namespace data.
 * GetName picks the label to display, GetXbrlValue builds the prefixed form, and equality looks at
 * Value only.
 */
using System;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using SuccincT.Options;

namespace TaxonomyData
{
    public sealed class XbrlMeasure : NotifyPropertyChanged, IEquatable<XbrlMeasure>, ICloneable
    {
        private string _description;
        private string _id;
        private bool _inActiveList;

        public MeasureType Type { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Starts as None, so GetName falls back to Value.
        /// </summary>
        public Option<string> Name { get; set; } = Option<string>.None();
        public string NamespacePrefix { get; set; }
        public string NamespaceUri { get; set; }
        /// <summary>
        /// Description, Id and InActiveList notify through SetValue; the other properties are plain
        /// auto-properties.
        /// </summary>
        public string Description
        {
            get => _description;
            set => SetValue(ref _description, value);
        }
        public string Id
        {
            get => _id;
            set => SetValue(ref _id, value);
        }
        public bool InActiveList
        {
            get => _inActiveList;
            set => SetValue(ref _inActiveList, value);
        }
        /// <summary>
        /// Get appropriate measure name.
        /// </summary>
        /// <returns>
        /// Value of Name.IfNone and Value.
        /// </returns>
        public string GetName()
        {
            return Name.OrValue(Value);
        }

        /// <summary>
        /// Prefixes Value only when both NamespacePrefix and NamespaceUri are non-blank; otherwise
        /// Value is returned unchanged. For example, prefix 'ABC' with another URI and Value 'x'
        /// gives 'abc:x'.
        /// </summary>
        public string GetXbrlValue()
        {
            if (!string.IsNullOrWhiteSpace(NamespacePrefix) && !string.IsNullOrWhiteSpace(NamespaceUri))
            {
                // The XBRL instance namespace always gets the prefix xbrli, whatever prefix was
                // stored.
                if (NamespaceUri == "http://www.xbrl.org/2003/instance")
                {
                    return "xbrli" + ":" + Value;
                }

                // ToLower uses the current culture.
                return NamespacePrefix.ToLower() + ":" + Value;
            }

            return Value;
        }

        /// <summary>
        /// Compares Value alone with an ordinal comparison, so two measures with different
        /// namespaces but the same Value are equal.
        /// </summary>
        public bool Equals(XbrlMeasure other)
        {
            if (other == null) return false;
            
            return Value == other.Value;
        }

        public object Clone()
        {
            return new XbrlMeasure
            {
                Description = Description,
                Id = Id,
                InActiveList = InActiveList,
                NamespacePrefix = NamespacePrefix,
                NamespaceUri = NamespaceUri,
                Type = Type,
                Value = Value
            };
        }
    }
}
