/*
 * Implements an XPath function that takes one table code and reports whether the filed document
 * contains a table with that code. It reads the codes from the "tableCodes" parameter of the
 * calling context and matches them by prefix.
 */
namespace Validation.Taxonomy.XPath.Functions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Xsl;
    using System.Xml.XPath;

    internal sealed class IsFiledFunction : IXsltContextFunction
    {
        private const int ArgumentsCount = 1;

        public int Minargs => ArgumentsCount;

        public int Maxargs => ArgumentsCount;

        public XPathResultType ReturnType => XPathResultType.Boolean;

        /// <summary>
        /// Null here places no type constraint on the argument.
        /// </summary>
        public XPathResultType[] ArgTypes => null;

        public object Invoke(XsltContext context, object[] args, XPathNavigator docContext)
        {
            if (args.Length != ArgumentsCount)
            {
                throw new ArgumentException("The number of arguments does not match the required");
            }

            // The single argument is turned into its string form before it is compared.
            var tableCode = args[0].ToString();
            var tableCodes = GetTableCodesPresentedInDocument(context);

            // Matches by prefix, so the argument "C_01" is true when "C_01.00" is among the codes.
            return tableCodes.Any(code => code.StartsWith(tableCode));
        }

        private IEnumerable<string> GetTableCodesPresentedInDocument(XsltContext context)
        {
            // The caller must add "tableCodes" as an IEnumerable of strings; a value of another
            // type makes the cast in GetParameter throw.
            return GetContext(context).GetParameter<IEnumerable<string>>("tableCodes");
        }

        private IContext GetContext(XsltContext context)
        {
            return (IContext)context;
        }
    }
}
