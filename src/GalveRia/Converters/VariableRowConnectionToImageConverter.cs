/*
 * Chooses the grid icon for a variable row's data connection by its runtime type: Excel
 * connections get the sheet icon, SQL connections get an icon from the Sql assembly, and anything
 * else gets null. The markup extension lets XAML reference the converter directly.
 */
using System;
using System.Globalization;
using System.Windows.Markup;
using Common.Converters;
using Excel;
using Sql.Models;

namespace GalveRia.Converters
{
    internal sealed class VariableRowConnectionToImageExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Hands XAML the converter's static Current instance instead of constructing a new
            // one.
            return VariableRowConnectionToImageConverter.Current;
        }
    }

    /// <summary>
    /// Determines what image to show with the data connection 
    /// within the Variable row grid.
    /// </summary>
    internal sealed class VariableRowConnectionToImageConverter : ValueConverterBase<VariableRowConnectionToImageConverter>
    {
        private const string ExcelIconPath = "/GalveRia.Professional;component/Images/Small/ExcelSheet.png";
        private const string SqlIconPath = "/GalveRia.Sql;component/Images/Sql16.png";

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object icon = null;
            // Type patterns never match null, so a null value falls through to the default case.
            switch (value)
            {
                case ExcelDataConnection excelConnection:
                    icon = ExcelIconPath;
                    break;
                case SqlDataConnection sqlConnection:
                    icon = SqlIconPath;
                    break;
                default:
                    // Anything other than an Excel or SQL connection shows no image.
                    break;
            }

            return icon;
        }
    }
}
