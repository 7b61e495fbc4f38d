/*
 * Parsed expression element that returns its value as a value element.
 */
namespace Validation.Taxonomy.FormulaParser
{
    internal interface IExpressionElement
    {
        IValueElement GetValue();
    }
}
