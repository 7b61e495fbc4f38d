/*
 * Shared defaults: prefix, language and namespace, placeholder and default value text, timing
 * values, a unit factor and Inline XBRL version strings.
 */
using JetBrains.Annotations;

namespace Common.Constants
{
    [PublicAPI]
    public static class Constants
    {
        public const string DefaultPrefix = "ra";

        public const string DefaultLanguageCode = "en";

        public static readonly string DefaultNamespace = "http://reports.example";

        public const string MissingFieldValuePlaceholder = "@!";

        /// <summary>
        /// Multiply a length in centimeters by this to get points; 2 cm gives about 56.68.
        /// </summary>
        public const double CentimeterToPointFactor = 28.340000152587890;

        public const int ContextualInputDelay = 300;

        public const int FrequentEventsHandleDelay = 500;

        public const string DefaultNumericValue = "0.00";

        public const string DefaultBooleanValue = "False";

        public const string DefaultOtherTypeValue = "";

        public const string InlineXbrl_v1_0 = "1.0";

        public const string DefaultInlineXbrlVersion = "1.1";

        /// <summary>
        /// Pattern for full dates; XbrliItemTypeNames.GetDateDefaultFormat falls back to the same
        /// text.
        /// </summary>
        public const string XbrlDefaultDateFormat = "yyyy-MM-dd";
    }
}
