/*
 * A constraint that carries a member as well as a name. Equality and hashing take the member into
 * account on top of the base name check.
 */
using System;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models
{
    public sealed class ExplicitConstraint : ConstraintBase, IEquatable<ExplicitConstraint>
    {
        public ExplicitConstraint()
        {
        }

        public ExplicitConstraint(string name, string member) : base(name)
        {
            Ensure.That(member).IsNotNullOrWhiteSpace();

            Member = member;
        }

        [XmlAttribute]
        public string Member { get; set; }

        public bool Equals(ExplicitConstraint other)
        {
            // The base check already returns false for null, so other?.Member is reached only with
            // a non-null other; name X with member A differs from name X with member B.
            return base.Equals(other) &&
                   string.Equals(Member, other?.Member);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ExplicitConstraint);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() * 397 ^ Member.GetHashCode();
        }
    }
}
