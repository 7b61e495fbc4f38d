/*
 * A table-axis constraint that lists several allowed string values instead of one. Equality needs
 * both the base check, which compares Type only, and the same values in the same order. ToString
 * appends the values to the base text.
 */
using Common.Extensions;
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    public sealed class TableAxisChoiceConstraint : TableAxisConstraintBase, IEquatable<TableAxisChoiceConstraint>
    {
        public TableAxisChoiceConstraint(string type, IEnumerable<string> values, Axis axis)
            : base(type, axis)
        {
            // Null is rejected; an empty sequence is accepted.
            Ensure.That(values, nameof(values)).IsNotNull();

            Values = values.ToReadOnly();
        }

        public IReadOnlyCollection<string> Values { get; }
        
        public override string ToString()
        {
            return base.ToString() + " Values : " + string.Join(", ", Values);
        }

        public override bool Equals(object other)
        {
            return Equals(other as TableAxisChoiceConstraint);
        }

        public bool Equals(TableAxisChoiceConstraint other)
        {
            if (base.Equals(other))
            {
                if (other == null)
                {
                    return false;
                }

                // SequenceEqual is order-sensitive, so values ["a","b"] and ["b","a"] make the
                // constraints unequal.
                return other.Values.SequenceEqual(Values);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the values with the base Type hash, passed in as a seed.
            return Values.GetHashCode(base.GetHashCode());
        }
    }
}
