namespace GalveRia.Converters {
    using System;
    using System.Text;
    using System.Windows.Data;
    using System.Globalization;

    using Data;

    using TaxonomyData;

    /// <summary>
    /// Converts the icon for a TaxonomySelectorItem based upon its type.
    /// </summary>
    public class TaxonomySelectorItemTypeToImageConverter : IValueConverter {
        /// <summary>
        /// Convert the incoming TaxonomySelectorItem into the URI of its icon.
        /// </summary>
        /// <param name="value">An instance of TaxonomySelectorItem.</param>
        /// <param name="targetType">Unused.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">Unused.</param>
        /// <returns>A string containing the URI to the table icon.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var tsi = value as TaxonomySelectorItem;

            if (tsi != null) {
                var builder = new StringBuilder();
                
                // An unlicensed item takes its icon from the Disabled subfolder, with the same
                // file name.
                if (tsi.IsLicensed) {
                    builder.Append("/GalveRia.Professional;component/Images/Small/"); 
                } else {
                    builder.Append("/GalveRia.Professional;component/Images/Small/Disabled/"); 
                }
                
                // Item types without a case return only the folder path.
                switch (tsi.ItemType) {
                    case TaxonomySelectorItemType.Jurisdiction:
                        switch (tsi.Code) {
                            case "Global":
                                builder.Append("Globe.png");
                                break;
                            // Country icons replace the builder entirely, so the licensed or
                            // disabled folder is dropped: countries always show the same flag.
                            case "Europe":
                                builder = new StringBuilder();
                                builder.Append("/GalveRia.Professional;component/Images/Countries/16/European Union.png");
                                break;
                            
                            default:
                                builder = new StringBuilder();
                                // The file name is the lower-cased code, for example a code of
                                // "DE" gives "de.png".
                                builder.Append(string.Format("/GalveRia.Professional;component/Images/Countries/16/{0}.png", tsi.Code.ToLower()));
                                break;
                        }
                        break;
                    case TaxonomySelectorItemType.TaxonomyGroup:
                        builder.Append("Portfolio.png");
                        break;
                    case TaxonomySelectorItemType.TaxonomyItem:
                        builder.Append("General Ledger.png");
                        break;
                    case TaxonomySelectorItemType.Section:
                        builder.Append("Menu.png");
                        break;
                }

                return builder.ToString();
            }

            return null;

        }

        /// <summary>
        /// Convert the incoming value back into its original form. Not implemented.
        /// </summary>
        /// <param name="value">Unused.</param>
        /// <param name="targetType">Unused.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">Unused.</param>
        /// <returns>Unused.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }

    }
}
