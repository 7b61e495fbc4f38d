/*
 * Picks the list icon for a recent document: the template image for DocumentType.Template and the
 * report image for every other value, including NotSet. The value must be a boxed DocumentType.
 */
using System;
using System.Globalization;
using Data;
using Common.Converters;
using JetBrains.Annotations;

namespace RecentDocuments.Views.Converters
{
    [UsedImplicitly]
    internal sealed class DocumentTypeToImageConverter : ValueConverterBase<DocumentTypeToImageConverter>
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (DocumentType) value != DocumentType.Template
                ? "/GalveRia.RecentDocuments;component/Resources/Images/Report.png"
                : "/GalveRia.RecentDocuments;component/Resources/Images/Template.png";
        }
    }
}
