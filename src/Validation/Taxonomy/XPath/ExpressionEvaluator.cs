/*
 * Evaluates an XPath expression against a one-element "<root/>" document, so the result can depend
 * only on the context's variables and functions.
 */
namespace Validation.Taxonomy.XPath
{
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;

    internal sealed class ExpressionEvaluator : IExpressionEvaluator
    {
        public T Evaluate<T>(string formulaExpression, IContext context)
        {
            var navigator = CreateNavigator();
            var expression = navigator.Compile(formulaExpression);

            // XsltContext derives from XmlNamespaceManager, so a Context passes this cast and
            // supplies variables and functions.
            expression.SetContext((XmlNamespaceManager)context);

            // XPath returns a bool, double, string or node iterator, so T must match the
            // expression's result type.
            return (T)navigator.Evaluate(expression);
        }

        private XPathNavigator CreateNavigator()
        {
            return CreateEmptyDummyDocument().CreateNavigator();
        }

        private XPathDocument CreateEmptyDummyDocument()
        {
            return new XPathDocument(new StringReader("<root/>"));
        }
    }
}
