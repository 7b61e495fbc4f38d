namespace Common.Constants
{
    public static class ValueFormatSettingsConstants
    {
        /// <summary>
        /// Should be strictly positive (above zero)
        /// </summary>
        public const double SignificantDecimalsLowerBound = 0;

        /// <summary>
        /// Should be reasonable enough
        /// </summary>
        public const double SignificantDecimalsUpperBound = 10;

        /// <summary>
        /// Attribute names in the value format settings XML.
        /// </summary>
        public const string SignificantDecimalsAttributeName = "significantDecimals";
        public const string TransformationRuleAttributeName = "transformationRule";
    }
}
