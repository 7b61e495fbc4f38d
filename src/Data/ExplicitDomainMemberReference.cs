/*
 * Reference to an explicit member of a dimension; both the dimension and the member must be
 * non-blank at construction. Two references are equal only when both Dimension and Member match.
 * The hash is the XOR of the two string hashes, computed on the first call and cached, so it
 * reflects the values held at that time.
 */
using System;
using EnsureThat;

namespace Data
{
    /// <summary>
    /// Contains a reference to an explicit dimensional domain member.
    /// </summary>
    public sealed class ExplicitDomainMemberReference : BaseDomainMemberReference, IEquatable<ExplicitDomainMemberReference>
    {
        private int? _hashCode;

        public ExplicitDomainMemberReference(string dimension, string member)
            : base(dimension)
        {
            Ensure.That(member, "member").IsNotNullOrWhiteSpace();

            this.Member = member;
        }

        public string Member { get; set; }

        public override bool Equals(object other)
        {
            return Equals(other as ExplicitDomainMemberReference);
        }

        public override int GetHashCode()
        {
            if (!_hashCode.HasValue)
            {
                // Both properties have setters, but the cached value is not recomputed after
                // either of them changes.
                _hashCode = this.Dimension.GetHashCode() ^ this.Member.GetHashCode();
            }

            return _hashCode.Value;
        }

        public bool Equals(ExplicitDomainMemberReference other)
        {
            return base.Equals(other) && other?.Member == this.Member;
        }

        public override string ToString()
        {
            // No separator is added, so dimension "ab" with member "c" and dimension "a" with
            // member "bc" both give "abc".
            return this.Dimension + this.Member;
        }
    }
}
