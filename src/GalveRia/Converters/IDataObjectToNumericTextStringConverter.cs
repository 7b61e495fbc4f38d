/*
 * Shows a tags pane row's value as text. The validation service, resolved with the taxonomy
 * service from the Unity container at construction, computes the actual value of the row's data
 * object for its taxonomy. The result's ToString text is returned.
 */
using System;
using System.Windows.Data;
using System.Windows;
using Services.Contracts.Data;
using CommonServiceLocator;
using Unity;
using Data;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using GalveRia.TagsPaneView;
using Data.Interfaces;

namespace GalveRia.Converters
{
    public class IDataObjectToNumericTextStringConverter : IValueConverter
    {
        IUnityContainer _container;
        ITaxonomyService _taxonomyService;
        IValidationService _validationService;

        /// <summary>
        /// Needs the service locator configured and both services registered before the converter
        /// is created.
        /// </summary>
        public IDataObjectToNumericTextStringConverter()
        {
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _taxonomyService = _container.Resolve<ITaxonomyService>();
            _validationService = _container.Resolve<IValidationService>();
        }
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string returnString = string.Empty;

            // Any value that is not a TagsPaneRowViewModel, null included, yields an empty string.
            var rowVm = value as TagsPaneRowViewModel;

            if (rowVm != null)
            {
                var taxonomyId = rowVm.DisplayItem.TaxonomyId;
                var dataObject = rowVm.XbrlValueDataObject;

                // The row's reversed signage setting is passed through with two fixed flags, so
                // the displayed text follows each row's own sign convention.
                returnString = _validationService.GetXbrlActualValue(dataObject, taxonomyId, rowVm.DisplayItem.UseReversedSignageConvention, true, false).ToString();
            }

            return returnString;
        }

        /// <summary>
        /// One-way; returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
