/*
 * Turns a message status into the path of a small icon for display. The value is parsed by name,
 * then a switch picks one of four icons, and any status without a case gives null.
 */
using System;
using System.Windows.Data;
using Data;

namespace GalveRia.Converters
{
    class MessageItemTypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string imagePath = null;
            // Accepts the enum or its name; an unrecognised name throws, and null throws before
            // parsing.
            MessageItemStatusEnum imageType = (MessageItemStatusEnum)Enum.Parse(typeof(MessageItemStatusEnum), value.ToString());

            // Error uses the same icon path that the drag-cue converter uses for its fallback, so
            // both show the same error symbol.
            switch (imageType)
            {
                case MessageItemStatusEnum.Information:
                    imagePath = "/GalveRia.Professional;component/Images/Small/Info.png";
                    break;

                case MessageItemStatusEnum.Error:
                    imagePath = "/GalveRia.Professional;component/Images/Small/Symbol Error.png";
                    break;

                case MessageItemStatusEnum.Done:
                    imagePath = "/GalveRia.Professional;component/Images/Small/Symbol Check.png";
                    break;

                case MessageItemStatusEnum.Warning:
                    imagePath = "/GalveRia.Professional;component/Images/Small/Symbol Warning 2.png";
                    break;
            }

            // Null when the status has no case, leaving the image empty.
            return imagePath;
        }

        /// <summary>
        /// Writing an image back to a status is not supported, so any binding that uses this
        /// converter must stay one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
