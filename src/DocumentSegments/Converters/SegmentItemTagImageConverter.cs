/*
 * Picks an image resource path for a segment item tag. The block tag image is used only when the
 * value's text equals the exact string below, and the string tag image is used for everything
 * else.
 */
using Common.Converters;
using System;
using System.Globalization;

namespace DocumentSegments.Converters
{
    internal sealed class SegmentItemTagImageConverter : ValueConverterBase<SegmentItemTagImageConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives null here, which differs from the literal, so null maps to the
            // string tag image.
            var useStringImage = value?.ToString() != "nonnum:textBlockItemType";
            return useStringImage
                ? "/GalveRia.DocumentSegments;component/Resources/Images/SegmentItemStringTag.png"
                : "/GalveRia.DocumentSegments;component/Resources/Images/SegmentItemBlockTag.png";
        }
    }
}
