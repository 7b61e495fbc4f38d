/*
 * Maps a rollup type to the pack URI of a small image for WPF bindings: Add and Subtract get their
 * own icons, NotApplicable gets a stop icon, and anything else yields null.
 */
using System.Globalization;
using Common.Converters;
using Common.Helpers;
using TaxonomyData.Enums;

namespace GalveRia.Converters
{
    internal sealed class RollupTypeToImageConverter : ValueConverterBase<RollupTypeToImageConverter>
    {
        private const string ImageFolderUri = "/GalveRia.Professional;component/Images/Small/";

        #region Implementation of IValueConverter

        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            RollupType? rollupType = value?.ToString().ToEnum<RollupType>();
            // The stop icon path climbs one folder, so it resolves to Images/Stop.png rather than
            // a file under Images/Small.
            return rollupType == null ? null :
                rollupType == RollupType.NotApplicable ? ImageFolderUri + "../Stop.png" :
                rollupType == RollupType.Add ? ImageFolderUri + "Add.png" :
                rollupType == RollupType.Subtract ? ImageFolderUri + "Subtract.png" : (string) null;
        }

        #endregion
    }
}
