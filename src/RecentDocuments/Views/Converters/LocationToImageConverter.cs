/*
 * Picks a folder icon from a location string: paths starting with two backslashes, such as
 * \\server\share, get the network folder image, anything else the plain folder image. The value
 * must be non-null, since its ToString is called.
 */
using System;
using System.Globalization;
using Common.Converters;
using JetBrains.Annotations;

namespace RecentDocuments.Views.Converters
{
    [UsedImplicitly]
    internal sealed class LocationToImageConverter : ValueConverterBase<LocationToImageConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value.ToString()
                       .StartsWith(@"\\")
                ? "/GalveRia.RecentDocuments;component/Resources/Images/Folder.png"
                : "/GalveRia.RecentDocuments;component/Resources/Images/Network Folder.png";
        }
    }
}
