/*
 * Wraps a parsed boolean; ToString gives the .NET form "True" or "False".
 */
namespace Validation.Taxonomy.FormulaParser
{
    internal class BooleanValue : ValueElementBase
    {
        public BooleanValue(bool value)
        {
            Value = value;
        }

        public bool Value { get; }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
