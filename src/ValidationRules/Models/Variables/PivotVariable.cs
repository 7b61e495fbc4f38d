/*
 * Variable made of only a name and a sequence flag. It has no parameterless constructor.
 */
using System.Xml.Serialization;

namespace ValidationRules.Models.Variables
{
    public sealed class PivotVariable : VariableBase
    {
        #region Constructors and Destructors

        public PivotVariable(string? name, bool isBindAsSequence)
            : base(name, isBindAsSequence)
        {
        }

        #endregion
    }
}
