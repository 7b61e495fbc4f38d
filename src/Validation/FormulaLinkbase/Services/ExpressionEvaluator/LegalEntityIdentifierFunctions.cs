namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    /// <summary>
    /// The object rule expressions reach under the leiFn prefix. No expression in the program names
    /// one of its functions, so it holds none yet.
    /// </summary>
    internal class LegalEntityIdentifierFunctions
    {
    }
}
