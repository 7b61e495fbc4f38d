/*
 * Builds placeholder data objects for an element, filled with a default value, an empty string or
 * a random value. Each public method only chooses the value, the first and third through the value
 * creation service, and passes it to GetPlaceholderObject. That method creates the object through
 * the manual adaptor, asks the validation service for the data type, and then formats it. Numeric
 * objects get display settings with a transformation rule and keep the raw value as their
 * formatted XBRL value; other types get no display settings and take their formatted value from
 * the validation service. The manual adaptor is created on first use and reused after that.
 */
using System;
using System.Linq;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Validation;

namespace Services
{
    internal sealed class PlaceholderObjectCreationService :
        IPlaceholderObjectCreationService
    {
        private readonly IPlaceholderObjectValueCreationService _placeholderObjectValueCreationService;
        /// <summary>
        /// Factory for the adaptor; it is not invoked in the constructor but on the first read of
        /// ManualDataAdaptor.
        /// </summary>
        private readonly Func<ManualDataAdaptor> _manualDataAdaptorFactory;
        private readonly IValidationService _validationService;
        private readonly IValueFormatSettingsFactory _valueFormatSettingsFactory;

        /// <summary>
        /// Null until the property is first read, then holds the one adaptor this service uses.
        /// </summary>
        private ManualDataAdaptor _manualDataAdaptor;
        private ManualDataAdaptor ManualDataAdaptor
        {
            get
            {
                // On the first read the factory runs and its result is stored; later reads return
                // the stored adaptor without calling the factory again.
                return _manualDataAdaptor ??
                       (
                       _manualDataAdaptor = _manualDataAdaptorFactory.Invoke());
            }
        }

        public PlaceholderObjectCreationService(
            IPlaceholderObjectValueCreationService placeholderObjectValueCreationService,
            Func<ManualDataAdaptor> manualDataAdaptorFactory,
            IValidationService validationService,
            IValueFormatSettingsFactory valueFormatSettingsFactory)
        {
            Ensure.That(placeholderObjectValueCreationService, "placeholderObjectValueCreationService").IsNotNull();
            Ensure.That(manualDataAdaptorFactory, "manualDataAdaptorFactory").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(valueFormatSettingsFactory, "valueFormatSettingsFactory").IsNotNull();

            _placeholderObjectValueCreationService = placeholderObjectValueCreationService;
            _manualDataAdaptorFactory = manualDataAdaptorFactory;
            _validationService = validationService;
            _valueFormatSettingsFactory = valueFormatSettingsFactory;
        }

        public IGenericDataObject GetPlaceholderObjectWithDefaultValue(PlaceholderObjectContext context)
        {
            // The default value depends on the XBRL type, taxonomy, element name and DPM mode, all
            // taken from the context.
            return GetPlaceholderObject(
                    _placeholderObjectValueCreationService.GetDefaultValue(
                        context.XbrlTypeName, context.Taxonomy, context.ElementName, context.IsDpmMode
                    ), context
                );
        }

        public IGenericDataObject GetPlaceholderObjectWithEmptyValue(PlaceholderObjectContext context)
        {
            // With an empty value, a numeric placeholder also gets an empty FormattedXbrlValue.
            return GetPlaceholderObject(string.Empty, context);
        }

        public IGenericDataObject GetPlaceholderObjectWithRandomValue(PlaceholderObjectContext context)
        {
            return GetPlaceholderObject(
                _placeholderObjectValueCreationService.GetRandomValue(
                    context.XbrlTypeName, context.Taxonomy, context.ElementName, context.IsDpmMode
                ), context
            );
        }

        private IGenericDataObject GetPlaceholderObject(string value, PlaceholderObjectContext context)
        {
            // The object is built first because, for non-numeric types, SetFormattedXbrlValue
            // hands it to the validation service with Type and Value already set.
            var dataObject = CreateDataObject(value, context.XbrlTypeName, context.TaggingContext);
            // The data type decides both following steps: only DataType.Numeric gets display
            // settings and keeps the raw value.
            var dataType = _validationService.GetTagDataType(context.XbrlTypeName, context.Taxonomy);

            TrySetDisplayFormat(dataObject, dataType, context.ReportCulture, context.CustomDateFormatString, context.IsDpmMode);
            SetFormattedXbrlValue(dataObject, dataType, context.Taxonomy, context.ElementName, value);

            return dataObject;
        }

        private IGenericDataObject CreateDataObject(string value, string xbrlTypeName, TaggingContext context)
        {
            // GetDataObject ignores its arguments, so null and an empty type are accepted. Type is
            // then set straight to the XBRL type name rather than through GetActualTypeName, which
            // would throw for names outside the manual tag types.
            var dataObject = ManualDataAdaptor.GetDataObject(null, string.Empty);
            dataObject.Type = xbrlTypeName;
            dataObject.Value = value;
            dataObject.TaggingContext = context;

            return dataObject;
        }

        private void TrySetDisplayFormat(
            IGenericDataObject dataObject, 
            DataType dataType, 
            System.Globalization.CultureInfo reportCulture, 
            string customDateFormatString,
            bool isDpmMode)
        {
            // Only numeric values get display settings; for every other data type DisplayFormat is
            // left as the adaptor created it.
            if(dataType == DataType.Numeric)
            {
                dataObject.DisplayFormat = CreateValueFormatSettings(reportCulture, customDateFormatString, dataType, isDpmMode);
            }
        }

        private IValueFormatSettings CreateValueFormatSettings(
            System.Globalization.CultureInfo reportCulture, 
            string customDateFormatString, 
            DataType dataType,
            bool isDpmMode)
        {
            var settings = _valueFormatSettingsFactory.Create();
            // The rule is the first one for the report culture and custom date format whose data
            // type equals the numeric type passed in.
            settings.TransformationRule = GetTransformationRule(reportCulture, customDateFormatString, dataType);

            // Change tracking starts only outside DPM mode; the cast requires the factory's
            // settings object to implement IChangeTrackingViewModel, otherwise it throws
            // InvalidCastException.
            if(!isDpmMode)
            {
                ((IChangeTrackingViewModel)settings).StartChangeTracking();
            }

            return settings;
        }

        private static XbrlTransformationRule GetTransformationRule
            (
                System.Globalization.CultureInfo reportCulture, 
                string customDateFormatString, 
                DataType dataType
            )
        {
            // First throws InvalidOperationException if no rule matches the data type; callers
            // only reach this for numbers.
            return XbrlTransformationRule
                .GetXbrlTransformationRules(reportCulture, customDateFormatString)
                .First(r => r.DataType == dataType);
        }

        private void SetFormattedXbrlValue(IGenericDataObject dataObject, DataType dataType, ApplicationTaxonomy taxonomy, string elementName, string value)
        {
            // A numeric value keeps the raw input string unchanged, while all other types are
            // formatted by the validation service from the data object.
            dataObject.FormattedXbrlValue = (dataType == DataType.Numeric)
                ? value
                : _validationService.GetFormattedValue(dataObject, taxonomy, true, elementName, true, null);
        }
    }
}
