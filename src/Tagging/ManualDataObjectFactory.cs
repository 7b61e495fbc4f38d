/*
 * Builds a placeholder data object holding a default numeric value for a manual monetary or
 * decimal tag. Both public methods pass a manual type key to one shared path. A new
 * ManualDataAdaptor resolves the key to an XBRL type name, the validation service maps that name
 * to a numeric type, and the unit service supplies the unit id. The placeholder service then
 * creates the object using the document's culture and date format. Finally the scale service sets
 * the object's scales and the resolved type name is written to it.
 */
using System;
using System.Globalization;
using Common.Extensions;
using Data;
using EnsureThat;
using Tagging.Contracts;
using Services;
using Services.Contracts;
using Tagging.Contracts.Scales;
using Tagging.Contracts.Units;

namespace Tagging
{
    internal sealed class ManualDataObjectFactory : IManualDataObjectFactory
    {
        /// <summary>
        /// Invoked once for each created object, so every request gets whatever adaptor the
        /// delegate hands out at that moment.
        /// </summary>
        private readonly Func<ManualDataAdaptor> _manualDataAdaptorFactory;
        private readonly Services.Contracts.Validation.IValidationService _validationService;
        private readonly ITagUnitService _tagUnitService;
        private readonly IPlaceholderObjectCreationService _placeholderObjectCreationService;
        private readonly IDataObjectScalesService _dataObjectScalesService;
    
        public ManualDataObjectFactory(Func<ManualDataAdaptor> manualDataAdaptorFactory,
            Services.Contracts.Validation.IValidationService validationService, ITagUnitService tagUnitService,
            IPlaceholderObjectCreationService placeholderObjectCreationService,
            IDataObjectScalesService dataObjectScalesService)
        {
            // Each dependency is checked here, so a missing one fails when the factory is built
            // rather than on the first object request.
            Ensure.That(manualDataAdaptorFactory, nameof(manualDataAdaptorFactory)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(tagUnitService, nameof(tagUnitService)).IsNotNull();
            Ensure.That(placeholderObjectCreationService, nameof(placeholderObjectCreationService)).IsNotNull();
            Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();
            _manualDataAdaptorFactory = manualDataAdaptorFactory;
            _validationService = validationService;
            _tagUnitService = tagUnitService;
            _placeholderObjectCreationService = placeholderObjectCreationService;
            _dataObjectScalesService = dataObjectScalesService;
        }

        public IGenericDataObject GetDataObjectHavingDefaultMonetaryValue(IRatDocument document, XbrlEntity entity, XbrlPeriod period)
        {
            return GetManualDataObjectHavingDefaultNumericValue(document, "man:MonetaryTag", entity, period);
        }

        public IGenericDataObject GetDataObjectHavingDefaultDecimalValue(IRatDocument document, XbrlEntity entity, XbrlPeriod period)
        {
            return GetManualDataObjectHavingDefaultNumericValue(document, "man:DecimalTag", entity, period);
        }
    
        private IGenericDataObject GetManualDataObjectHavingDefaultNumericValue(IRatDocument document, string manualDataAdaptorNumericType, XbrlEntity entity, XbrlPeriod period)
        {
            // This one resolved name feeds the numeric-type lookup, the placeholder context and
            // the final Type assignment, so all three agree.
            var xbrlType = _manualDataAdaptorFactory().GetActualTypeName(null, manualDataAdaptorNumericType);
            var numericType = _validationService.GetNumericType(xbrlType, (ApplicationTaxonomy)null);
            // The context ties the value to the given period and entity and carries the unit that
            // matches the numeric type. entity must not be null because its Id is read here.
            var taggingContext = new TaggingContext(period, entity.Id) { UnitId = _tagUnitService.GetUnitForType(numericType).Id };
            var dataObject = CreateDataObject(document, xbrlType, taggingContext);
            SetScale(document, dataObject, numericType, xbrlType);
            dataObject.Type = xbrlType;
            return dataObject;
        }

        private IGenericDataObject CreateDataObject(IRatDocument document, string xbrlType, TaggingContext taggingContext)
        {
            // The culture is built from the document's FormatCulture name, and CultureInfo rejects
            // names it does not know. A missing custom date format becomes an empty string.
            var placeholderObjectContext = new PlaceholderObjectContext(xbrlType, null, new CultureInfo(document.FormatCulture), taggingContext, 
                document.AuthorSettings.DateCustomFormat.OrValue(string.Empty), string.Empty, document.IsDPMDocument);
            return _placeholderObjectCreationService.GetPlaceholderObjectWithDefaultValue(placeholderObjectContext);
        }

        private void SetScale(IRatDocument document, IGenericDataObject dataObject, NumericTypeEnum numericType, string xbrlType)
        {
            var scale = _dataObjectScalesService.GetScaleByValueType(document, numericType, xbrlType);
            dataObject.SourceScale = scale;
            dataObject.DestinationScale = scale;
        }
    }
}
