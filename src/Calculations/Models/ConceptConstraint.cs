/*
 * A constraint identified only by its name. Its equality and hash come straight from the base
 * class, but the object-typed Equals only accepts another ConceptConstraint, so an
 * ExplicitConstraint with the same name is not equal to it.
 */
using System;

namespace Calculations.Models
{
    public sealed class ConceptConstraint : ConstraintBase, IEquatable<ConceptConstraint>
    {
        public ConceptConstraint()
        {
        }

        public ConceptConstraint(string name) : base(name)
        {
        }

        public bool Equals(ConceptConstraint other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ConceptConstraint);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
