/*
 * A table-axis constraint with one required value, an optional display label and a default flag.
 * Equality and hashing use Type and Value only, so Label, IsDefaultConstraint and Axis do not
 * affect them.
 */
using EnsureThat;
using System;

namespace Data
{
    public class TableAxisConstraint : TableAxisConstraintBase, IEquatable<TableAxisConstraint>
    {
        public TableAxisConstraint(string type, string value, Axis axis, bool isDefault = false, string label = "")
            : base(type, axis)
        {
            // Value must hold non-whitespace text; the label may be empty but not null.
            Ensure.That(value, nameof(value)).IsNotNullOrWhiteSpace();
            Ensure.That(label, nameof(label)).IsNotNull();

            Value = value;
            Label = label;
            IsDefaultConstraint = isDefault;
        }

        public string Value { get; }
        
        public string Label { get; }

        public bool IsDefaultConstraint { get; }

        public override string ToString()
        {
            return base.ToString() + " Value : " + Value;
        }

        public override bool Equals(object other)
        {
            return Equals(other as TableAxisConstraint);
        }

        public bool Equals(TableAxisConstraint other)
        {
            if (base.Equals(other))
            {
                return other?.Value == Value;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (baseHash * 397) ^ valueHash;
            // Value is never null after the constructor.
            return base.GetHashCode() * 397 ^ Value.GetHashCode();
        }
    }
}
