/*
 * Abstract base for references that are keyed by a dimension name, which the constructor requires
 * to be non-blank through EnsureThat. Equals here compares only Dimension, and Clone is a
 * MemberwiseClone.
 */
using System;
using EnsureThat;
using Common.Extensions;

namespace Data
{
    public abstract class BaseDomainMemberReference : ICloneable
    {
        protected BaseDomainMemberReference(string dimension)
        {
            Ensure.That(dimension, "dimension").IsNotNullOrWhiteSpace();

            Dimension = dimension;
        }

        public string Dimension { get; set; }

        public bool Equals(BaseDomainMemberReference other)
        {
            return other != null && other.Dimension == Dimension;
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
