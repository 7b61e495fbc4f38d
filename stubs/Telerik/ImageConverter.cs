// Stands in for Telerik's ImageConverter (Telerik.Windows.Controls): a type converter that makes a
// WPF Image from the text of its source URI.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Telerik.Windows.Controls
{
    public class ImageConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string uri)
            {
                return new Image { Source = new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute)) };
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
