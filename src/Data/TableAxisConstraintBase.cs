/*
 * Base for table-axis constraints: a non-blank Type and an Axis. Equality and hashing compare Type
 * alone, so two constraints on different axes with the same Type are equal here. Clone is a
 * shallow member copy, so reference members are shared with the original.
 */
using EnsureThat;
using System;

namespace Data
{
    public abstract class TableAxisConstraintBase : ICloneable, IEquatable<TableAxisConstraintBase>
    {
        protected TableAxisConstraintBase(string type, Axis axis)
        {
            Ensure.That(type, nameof(type)).IsNotNullOrWhiteSpace();

            Type = type;
            Axis = axis;
        }
        public string Type { get; }
        public Axis Axis { get; }

        /// <summary>
        /// Takes only TableAxisConstraint; a null argument gives false, because Type is never null.
        /// </summary>
        public bool EqualsByType(TableAxisConstraint other)
        {
            return other?.Type == Type;
        }

        public override string ToString()
        {
            return "Type : " + Type;
        }

        public override bool Equals(object other)
        {
            return Equals(other as TableAxisConstraintBase);
        }
        public bool Equals(TableAxisConstraintBase other)
        {
            return other?.Type == Type;
        }
        public override int GetHashCode()
        {
            // The constructor guarantees Type is set, so the fallback of 0 is only defensive.
            return Type?.GetHashCode() ?? 0;
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
