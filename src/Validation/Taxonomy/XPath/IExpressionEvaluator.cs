/*
 * Evaluates a formula expression string against a context and returns a result of the requested
 * type.
 */
using System.Xml.XPath;
using EnsureThat;

namespace Validation.Taxonomy.XPath
{
    internal interface IExpressionEvaluator
    {
        T Evaluate<T>(string formulaExpression, IContext context);
    }
}
