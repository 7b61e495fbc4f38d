namespace Validation.FormulaLinkbase
{
    /// <summary>
    /// A static class containing some constants related to validation engine
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal static class ValidationConstants
    {
        /// <summary>
        /// The name of the current value variable
        /// </summary>
        public const string CurrentValueVariableName = "value";

        /// <summary>
        /// The name of the document variable
        /// </summary>
        public const string DocumentVariableName = "document";

        /// <summary>
        /// The name of the number of assertions variable
        /// </summary>
        public const string NumberOfAssertionsVariableName = "numberOfAssertions";

        /// <summary>
        /// The fallback empty value
        /// </summary>
        public const string FallbackEmptyValue = "()";

        /// <summary>
        /// Gets the XPath functions prefix
        /// </summary>
        public const string XPathFunctionsPrefix = "xp";

        /// <summary>
        /// Gets the XBRL functions prefix
        /// </summary>
        public const string XbrlFunctionsPrefix = "xfi";

        /// <summary>
        /// Gets the interval arithmetics functions prefix
        /// </summary>
        public const string IntervalArithmeticsFunctionsPrefix = "iaf";

        /// <summary>
        /// Gets the legal entity identifier functions prefix
        /// </summary>
        public const string LegalEntityIdentifierFunctionsPrefix = "leiFn";

        /// <summary>
        /// Gets the international securities identification number functions prefix
        /// </summary>
        public const string InternationalSecuritiesIdentificationNumberFunctionsPrefix = "isin_fn";
    }
}
