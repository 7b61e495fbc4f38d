/*
 * Converts a MessageBoxImage value to a relative pack-URI path of the matching symbol image in a
 * shared resource folder. Any other value, or input that is not the enum, gives null.
 */
using System;
using System.Globalization;
using System.Windows;

using Common.Converters;


namespace Services.Application.Contracts.MessageService
{
    public sealed class MessageBoxImageToImageConverter : ValueConverterBase<MessageBoxImageToImageConverter>
    {
        private const string ImagesFolder = "/GalveRia.Common;component/Images/";


        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is MessageBoxImage))
                return null;


            switch ((MessageBoxImage)value)
            {
                // Only four names are listed, but in WPF Error and Stop share Hand's value,
                // Information shares Asterisk's and Warning shares Exclamation's, so those map
                // too. None and any other value reach the default case.
                case MessageBoxImage.Hand:
                    return ImagesFolder + "Symbol Error.png";

                case MessageBoxImage.Asterisk:
                    return ImagesFolder + "Symbol Information.png";

                case MessageBoxImage.Question:
                    return ImagesFolder + "Symbol Help.png";

                case MessageBoxImage.Exclamation:
                    return ImagesFolder + "Symbol Warning.png";

                default:
                    return null;
            }
        }
    }
}
