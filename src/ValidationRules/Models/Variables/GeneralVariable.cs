/*
 * Variable whose value is given by an expression. VariableBase checks the name, and this
 * constructor requires the expression to be non-blank.
 */
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Filters;

namespace ValidationRules.Models.Variables
{
    public sealed class GeneralVariable : VariableBase
    {
        #region Constructors and Destructors

        public GeneralVariable()
        {
        }

        public GeneralVariable(string? name, string? expression, bool isBindAsSequence)
            : base(name, isBindAsSequence)
        {
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();

            Expression = expression;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Written as the Expression attribute.
        /// </summary>
        [XmlAttribute]
        public string? Expression { get; set; }

        #endregion
    }
}
