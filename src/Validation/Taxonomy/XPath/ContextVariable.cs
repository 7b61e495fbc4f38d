/*
 * Represents an XPath variable that reads its value by name from the context's parameters each
 * time it is evaluated.
 */
namespace Validation.Taxonomy.XPath
{
    using System.Xml.Xsl;
    using System.Xml.XPath;

    internal sealed class ContextVariable : IXsltContextVariable
    {
        public ContextVariable (string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsLocal => false;

        public bool IsParam => true;

        public XPathResultType VariableType => XPathResultType.Any;

        public object Evaluate(XsltContext context)
        {
            // The value is looked up at evaluation time, so parameters added after compilation are
            // still found.
            return GetContext(context).GetParameter(Name);
        }

        private IContext GetContext(XsltContext context)
        {
            // The XsltContext must also implement IContext, as Context does; any other context
            // makes this cast throw InvalidCastException.
            return (IContext)context;
        }
    }
}
