namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    /// <summary>
    /// The object rule expressions reach under the isin_fn prefix. No expression in the program
    /// names one of its functions, so it holds none yet.
    /// </summary>
    internal class IsinFunctions
    {
    }
}
