/*
 * Binds a named variable to a cell address and an optional constraint. The constraint is written
 * as a ConceptConstraint or ExplicitConstraint element according to its runtime type, and equality
 * covers the name, the address and the constraint.
 */
using System;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models
{
    public sealed class Variable : IEquatable<Variable>
    {
        public Variable()
        {
        }

        public Variable(string name, CellAddress cellAddress, ConstraintBase constraint)
        {
            Ensure.That(name).IsNotNullOrWhiteSpace();
            Ensure.That(cellAddress).IsNotNull();

            Name = name;
            CellAddress = cellAddress;
            Constraint = constraint;
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement]
        public CellAddress CellAddress { get; set; }

        [XmlElement("ConceptConstraint", typeof(ConceptConstraint)),
         XmlElement("ExplicitConstraint", typeof(ExplicitConstraint))]
        public ConstraintBase Constraint { get; set; }
        
        /// <summary>
        /// The static object.Equals treats two null constraints as equal and otherwise calls the
        /// runtime type's override, so a concept constraint and an explicit constraint with the
        /// same name differ.
        /// </summary>
        public bool Equals(Variable other)
        {
            return other != null &&
                   string.Equals(Name, other.Name) &&
                   CellAddress.Equals(other.CellAddress) &&
                   Equals(Constraint, other.Constraint);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Variable);
        }

        /// <summary>
        /// A missing constraint adds 0 to the hash, matching the null handling in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ((Name.GetHashCode() * 397) ^ CellAddress.GetHashCode()) * 397 ^ (Constraint?.GetHashCode() ?? 0);
        }
    }
}
