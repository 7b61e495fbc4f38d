namespace Validation.Taxonomy.FormulaParser
{
    /// <summary>
    /// Evaluated operand of a parsed expression: a number, boolean, text, date, empty or error value.
    /// </summary>
    internal interface IValueElement : IExpressionElement
    {
    }
}
