/*
 * Pairs a parameter name with an expression and evaluates the expression against a document to
 * give a ResolvedParameter. A new evaluator is created on every Resolve call, so each call
 * evaluates again.
 */
using Common.Extensions;
using Data;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;

namespace Validation.FormulaLinkbase.Models.Parameters
{
    internal sealed class Parameter
    {
        private readonly string _expression;
        private readonly string _name;

        public Parameter(string name, string expression)
        {
            _name = name;
            _expression = expression;
        }

        public ResolvedParameter Resolve(Document document)
        {
            return new ResolvedParameter(_name, ResolveValue(document));
        }

        private object ResolveValue(Document document)
        {
            // The expression can refer to the document under the name "document", and that is its
            // only input.
            return new ExpressionEvaluator().EvaluateWithUnknownResultType(_expression,
                ("document", (object)document).Yield());
        }
    }
}
