/*
 * Key built from a taxonomy id, dimension name and element name that compares each part ordinally,
 * so that it can serve as a dictionary or set key.
 */
using System;

namespace Data
{
    /// <summary>
    /// Primarily used to identify typed domain options within context elements
    /// </summary>
    internal sealed class TypedDomainItemKey : IEquatable<TypedDomainItemKey>
    {
        /// <summary>
        /// No argument is checked, so any part may be null, and two keys with null in the same
        /// place count as equal.
        /// </summary>
        public TypedDomainItemKey(string taxonomyId, string dimensionName, string elementName)
        {
            TaxonomyId = taxonomyId;
            DimensionName = dimensionName;
            ElementName = elementName;
        }

        public string TaxonomyId { get; }
        public string DimensionName { get; }
        public string ElementName { get; }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            return other is TypedDomainItemKey otherTypedDomainItemKey && Equals(otherTypedDomainItemKey);
        }

        public bool Equals(TypedDomainItemKey other)
        {
            // Compares each part separately.
            return other != null && GetType() == other.GetType()
                && string.Equals(TaxonomyId, other.TaxonomyId, StringComparison.Ordinal)
                && string.Equals(DimensionName, other.DimensionName, StringComparison.Ordinal)
                && string.Equals(ElementName, other.ElementName, StringComparison.Ordinal);
        }

        /// <summary>
        /// Joining the parts lets different keys collide, e.g. ("ab","c","x") and ("a","bc","x")
        /// share a hash yet are unequal. Equal keys still always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Null parts concatenate as empty strings.
            return (TaxonomyId + DimensionName + ElementName).GetHashCode();
        }
    }
}
