/*
 * Common base for the two constraint kinds, holding the name they share. The XmlInclude attributes
 * let XmlSerializer write and read either subtype wherever this type is declared.
 */
using System;
using System.Xml.Serialization;
using EnsureThat;

namespace Calculations.Models
{
    [XmlInclude(typeof(ConceptConstraint))]
    [XmlInclude(typeof(ExplicitConstraint))]
    public abstract class ConstraintBase : IEquatable<ConstraintBase>
    {
        protected ConstraintBase()
        {
        }

        protected ConstraintBase(string name)
        {
            Ensure.That(name).IsNotNullOrWhiteSpace();

            Name = name;
        }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Checks only the name, not the runtime type; the type check comes from the subclasses'
        /// object-typed overrides.
        /// </summary>
        public bool Equals(ConstraintBase other)
        {
            return other != null &&
                   string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ConstraintBase);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
