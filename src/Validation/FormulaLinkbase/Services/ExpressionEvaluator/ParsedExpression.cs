using DynamicExpresso;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    /// <summary>
    /// An expression parsed once, with the expression giving the size of its mismatch when one
    /// could be built.
    /// </summary>
    internal sealed class ParsedExpression
    {
        public ParsedExpression(Lambda expression, Option<Lambda> expressionForDelta)
        {
            Expression = expression;
            ExpressionForDelta = expressionForDelta;
        }

        public Lambda Expression { get; }

        public Option<Lambda> ExpressionForDelta { get; }
    }
}
