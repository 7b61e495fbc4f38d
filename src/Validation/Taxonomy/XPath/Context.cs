/*
 * Supplies the XPath engine with variables and custom functions during compilation and evaluation.
 * Any variable name resolves to a ContextVariable that reads the parameter of the same name from
 * this context when it is evaluated. Functions come from the injected factory, looked up by name
 * alone. Parameters must be added before the expression is evaluated.
 */
namespace Validation.Taxonomy.XPath
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Xsl;
    using System.Xml.XPath;

    using Common.Extensions;
    using EnsureThat;

    internal sealed class Context : XsltContext, IContext
    {
        private readonly Func<string, IXsltContextFunction> _functionFactory;
        private readonly IDictionary<string, object> _parameters = new Dictionary<string, object>();

        public Context(Func<string, IXsltContextFunction> functionFactory)
        {
            Ensure.That(functionFactory, nameof(functionFactory)).IsNotNull();

            _functionFactory = functionFactory;
        }

        public override bool Whitespace => false;

        /// <summary>
        /// The prefix is ignored, so every variable resolves, whether or not a parameter of that
        /// name has been added yet.
        /// </summary>
        public override IXsltContextVariable ResolveVariable(string prefix, string name)
        {
            return new ContextVariable(name);
        }

        public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] argTypes)
        {
            // The prefix and argument types are ignored; the factory decides from the name alone.
            return _functionFactory(name);
        }

        public void AddParameter(string name, object value)
        {
            // Dictionary.Add throws ArgumentException if the same parameter name is added twice.
            _parameters.Add(name, value);
        }

        public T GetParameter<T>(string name)
        {
            // The cast throws InvalidCastException when the stored object is of a different type.
            return (T)GetParameter(name);
        }

        public object GetParameter(string name)
        {
            return _parameters.TryGetValue(name);
        }

        public override bool PreserveWhitespace(XPathNavigator node)
        {
            // Not supported here; these overrides throw instead of answering.
            throw new NotSupportedException();
        }

        public override int CompareDocument(string baseUri, string nextbaseUri)
        {
            throw new NotSupportedException();
        }
    }
}
