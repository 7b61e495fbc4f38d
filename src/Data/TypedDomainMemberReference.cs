/*
 * A dimension member reference identified by its dimension plus the Guid of a typed domain object.
 * Equality adds the Guid comparison to the base comparison. The hash code is computed lazily,
 * cached, and cleared whenever the Guid changes.
 */
using System;
using Common.Extensions;

namespace Data
{
    public sealed class TypedDomainMemberReference : BaseDomainMemberReference, IEquatable<TypedDomainMemberReference>
    {
        private Guid _typedReferenceObjectId;
        /// <summary>
        /// Null means the hash must be recomputed on the next request.
        /// </summary>
        private int? _hashCode;

        public TypedDomainMemberReference(string dimension, Guid typedReferenceObjectId) : base(dimension)
        {
            TypedReferenceObjectId = typedReferenceObjectId;
        }

        public Guid TypedReferenceObjectId
        {
            get => _typedReferenceObjectId;
            set
            {
                // Assigning the same Guid leaves the cached hash in place.
                if (_typedReferenceObjectId == value) return;

                _typedReferenceObjectId = value;
                _hashCode = null;
            }
        }

        public override int GetHashCode()
        {
            if (_hashCode.HasValue) return _hashCode.Value;

            // Combines the dimension and Guid hashes with XOR, then stores the result for later
            // calls.
            _hashCode = Dimension.GetHashCode() ^ TypedReferenceObjectId.GetHashCode();
            return _hashCode.Value;
        }

        public override bool Equals(object other)
        {
            return Equals(other as TypedDomainMemberReference);
        }
        
        public bool Equals(TypedDomainMemberReference other)
        {
            // A null argument compares a null Guid? against this Guid in the second check, which
            // yields false.
            return base.Equals(other) && other?.TypedReferenceObjectId == TypedReferenceObjectId;
        }

        public override string ToString()
        {
            // The dimension is followed directly by the Guid's default hyphenated form, with no
            // separator between them.
            return Dimension + TypedReferenceObjectId.ToString();
        }
    }
}
