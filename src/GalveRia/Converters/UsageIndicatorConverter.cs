namespace GalveRia.Converters
{
    using System;
    using System.Globalization;
    using Common.Converters;
    using JetBrains.Annotations;
    using TaxonomyData.Enums;

    /// <summary>
    /// Able to convert a TagUsageIndicator enum value to an image Uri.
    /// </summary>
    [UsedImplicitly]
    public sealed class UsageIndicatorConverter : ValueConverterBase<UsageIndicatorConverter>
    {
        /// <summary>
        /// A full pack URI, unlike the relative component paths used by some other converters, so
        /// the result resolves from any assembly.
        /// </summary>
        private const string Uri = "pack://application:,,,/GalveRia.Professional;component/Images/Small/";

        /// <summary>
        /// Convert the incoming enumerator value to its image Uri.
        /// </summary>
        /// <param name="value">An instance of TagUsageIndicator.</param>
        /// <param name="targetType">Unused.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">Unused.</param>
        /// <returns>The string Uri of the icon associated with that enum.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is parsed from its string form, so both enum values and matching strings
            // are accepted. Null short-circuits to no indicator.
            var indicator = value == null ? (TagUsageIndicator?)null : Common.Helpers.EnumHelper.ToEnum<TagUsageIndicator>(value.ToString());
            if (indicator.HasValue)
            {
                switch (indicator.Value)
                {
                    case TagUsageIndicator.Used:
                        return Uri + "TagUsedInDocument.png";
                    case TagUsageIndicator.NotUsed:
                        return Uri + "TagNotUsedInDocument.png";
                    case TagUsageIndicator.ChildNodeUsed:
                        return Uri + "TagChildUsedInDocument.png";
                }
            }

            // Null (no image) for null input, an unmatched indicator, or a parse that gives no
            // value.
            return null;
        }

        /// <summary>
        /// Unused.
        /// </summary>
        /// <param name="value">Unused.</param>
        /// <param name="targetType">Unused.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">Unused.</param>
        /// <returns>Unused.</returns>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
