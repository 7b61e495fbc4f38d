/*
 * Models one calculation: an expression, the variable that receives its result, and the operand
 * variables, each bound to a cell. Instances are built either by XmlSerializer through the
 * parameterless constructor and setters, or by the validating constructor. Equality and hashing
 * cover the expression, the result variable and the operands in order, but not Id. A copy made
 * with a new id therefore still compares equal to its source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Common.Extensions;
using EnsureThat;
using MoreLinq;

namespace Calculations.Models
{
    public sealed class Calculation : IEquatable<Calculation>
    {
        public Calculation()
        {
        }

        /// <summary>
        /// Copies the variables into a new list, so later changes to the passed sequence do not
        /// reach this instance; resultVariable is not checked.
        /// </summary>
        public Calculation(string id, string expression, Variable resultVariable, IEnumerable<Variable> variables)
        {
            Ensure.That(id).IsNotNullOrWhiteSpace();
            Ensure.That(expression).IsNotNullOrWhiteSpace();

            Id = id;
            Expression = expression;
            ResultVariable = resultVariable;
            Variables = variables.ToList();
        }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Expression { get; set; }

        [XmlElement]
        public Variable ResultVariable { get; set; }

        [XmlArray("Variables")]
        [XmlArrayItem("Variable")]
        public List<Variable> Variables { get; set; }

        /// <summary>
        /// Operands are compared position by position, so operand lists [a, b] and [b, a] make two
        /// calculations unequal.
        /// </summary>
        public bool Equals(Calculation other)
        {
            return other != null
                   && string.Equals(Expression, other.Expression)
                   && ResultVariable.Equals(other.ResultVariable)
                   && Variables.SequenceEqual(other.Variables);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Calculation);
        }

        public override int GetHashCode()
        {
            int hash = Expression.GetHashCode();

            hash = (hash * 397) ^ ResultVariable.GetHashCode();
            hash = Variables.GetHashCode(hash);

            return hash;
        }

        /// <summary>
        /// Yields the result variable first, then the operands; a calculation with two operands
        /// gives three items.
        /// </summary>
        public IEnumerable<Variable> GetAllVariables()
        {
            Variable[] variables = {ResultVariable};
            return variables.Concat(Variables);
        }

        /// <summary>
        /// The new instance shares the same Variable objects; only the list holding them is new,
        /// because the constructor copies it.
        /// </summary>
        public Calculation CreateShallowCopy(string id)
        {
            return new Calculation(id, Expression, ResultVariable, Variables);
        }

        public Calculation CreateShallowCopy(IEnumerable<Variable> variables)
        {
            return new Calculation(Id, Expression, ResultVariable, variables);
        }
    }
}
