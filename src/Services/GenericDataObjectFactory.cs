/*
 * Builds generic data objects in three ways: empty, as copies of existing ones, or read from an
 * XML element whose attributes and child elements supply the adaptor type, scales, flags, display
 * format, configuration and tagging context. Reading fills the attributes first, then dispatches
 * each child element by name, then replaces any template adaptor with the manual one, and only
 * then starts change tracking if the caller asks for it. Create and Clone decide tracking from the
 * current document instead: it starts unless that document is a DPM document. Every object is
 * constructed with the same injected property change tracker.
 */
using System;
using System.Xml;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Services.Application.Contracts;
using Services.CalculationAdaptor;
using Services.Contracts.CurrentDocument;
using Services.Events;

namespace Services
{
    internal sealed class GenericDataObjectFactory : IGenericDataObjectFactory
    {
        private readonly ILegacyNamespacesService _legacyNamespacesService;
        /// <summary>
        /// Shared by every GenericDataObject this factory constructs, since CreateGenericDataObject
        /// passes this one instance to each.
        /// </summary>
        private readonly IPropertyChangeTracker<GenericDataObject> _propertyChangeTracker;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IValueFormatSettingsFactory _valueFormatSettingsFactory;

        public GenericDataObjectFactory(ILegacyNamespacesService legacyNamespacesService, 
                                        IPropertyChangeTracker<GenericDataObject> propertyChangeTracker,
                                        ICurrentDocumentService currentDocumentService,
                                        IValueFormatSettingsFactory valueFormatSettingsFactory)
        {
            // Each dependency is checked before any field is assigned, so a null argument throws
            // and leaves no partly built factory.
            Ensure.That(legacyNamespacesService, "legacyNamespacesService").IsNotNull();
            Ensure.That(propertyChangeTracker, "propertyChangeTracker").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(valueFormatSettingsFactory, "valueFormatSettingsFactory").IsNotNull();

            _legacyNamespacesService = legacyNamespacesService;
            _propertyChangeTracker = propertyChangeTracker;
            _currentDocumentService = currentDocumentService;
            _valueFormatSettingsFactory = valueFormatSettingsFactory;
        }

        public IGenericDataObject ReadGenericDataObject(XmlTextReader xmlReader, string culture, string dateCustomFormatString, bool isChangeTrackingRequired)
        {
            Ensure.That(xmlReader, "xmlReader").IsNotNull();

            // Advances the reader so that the attribute reads below apply to the element it lands
            // on.
            xmlReader.ReadToNextElement();

            var returnValue = CreateGenericDataObject();
            // Legacy namespaces in the type name are rewritten first, and the result is then
            // interned so that objects sharing a type name share one string instance.
            returnValue.Type = InternValueToPreventHighMemoryUsage(_legacyNamespacesService.UpdateNamespaces(xmlReader.GetAttributeValue("type")));
            returnValue.Value = xmlReader.GetAttributeValue("value");
            // The destination scale may come back as a variable scale reference or as a plain
            // scale; see GetDestinationScale.
            returnValue.DestinationScale = GetDestinationScale(xmlReader);
            returnValue.SourceScale = GetScaleFromXml("sourceScale", xmlReader);
            var caseTypeAttribute = xmlReader.GetAttributeValue("CaseType");
            // A missing CaseType attribute leaves the enum default, and a present one is converted
            // by EnumHelper.
            returnValue.CaseType = caseTypeAttribute == null ? default(CaseType) : EnumHelper.ToEnum<CaseType>(caseTypeAttribute);
            returnValue.RoundingAdjustment = xmlReader.GetAttributeIntValue("roundingAdjustment");

            // The formatted values are assigned only when their attribute exists, so an absent
            // attribute keeps whatever the new object already holds.
            var formattedDisplayValueAttribute = xmlReader.GetAttributeValue("formattedDisplayValue");
            if (formattedDisplayValueAttribute != null)
            {
                returnValue.FormattedDisplayValue = formattedDisplayValueAttribute;                
            }

            var formattedXbrlValueAttribute = xmlReader.GetAttributeValue("formattedXbrlValue");
            if (formattedXbrlValueAttribute != null)
            {
                returnValue.FormattedXbrlValue = formattedXbrlValueAttribute;
            }

            var reverseValueSignageAttribute = xmlReader.GetAttributeValue("ReverseValueSignage");
            if (reverseValueSignageAttribute != null)
            {
                // bool.Parse accepts only "true" or "false", ignoring case and surrounding white
                // space, and throws FormatException for anything else.
                returnValue.ReverseValueSignage = bool.Parse(reverseValueSignageAttribute);
            }

            returnValue.AdaptorType = _legacyNamespacesService.UpdateNamespaces(xmlReader.GetAttributeValue("adaptorType"));
            returnValue.IsValueEnabled = xmlReader.GetAttributeBoolValue("IsValueEnabled");
            returnValue.IsDestinationScaleEnabled = xmlReader.GetAttributeBoolValue("IsDestinationScaleEnabled");
            returnValue.IsSourceScaleEnabled = xmlReader.GetAttributeBoolValue("IsSourceScaleEnabled");
            returnValue.IsSignificantDecimalsEnabled = xmlReader.GetAttributeBoolValue("IsSignificantDecimalsEnabled");
            // Must run after AdaptorType is set above, because the result depends on the adaptor
            // type.
            returnValue.IsRoundingAdjustmentEnabled = ReadIsRoundingAdjustmentEnabled(returnValue, xmlReader);
            returnValue.IsTransformationRuleEnabled = xmlReader.GetAttributeBoolValue("IsTransformationRuleEnabled");
            returnValue.LinkSourceAndDestinationScale = xmlReader.GetAttributeBoolValue("LinkSourceAndDestinationScale");
            returnValue.SupportsConfiguration = xmlReader.GetAttributeBoolValue("SupportsConfiguration");

            var doNotPrintAttribute = xmlReader.GetAttributeValue("DoNotPrint");
            if (doNotPrintAttribute != null)
            {
                returnValue.DoNotPrint = bool.Parse(doNotPrintAttribute);                
            }

            // A manual adaptor always gets an enabled source scale, overriding the
            // IsSourceScaleEnabled attribute read earlier.
            if (returnValue.AdaptorType == typeof(ManualDataAdaptor).FullName)
            {
                returnValue.IsSourceScaleEnabled = true;
            }

            // Each child element of GenericDataObject goes to ReadGenericDataObjectChild, which
            // fills the display format, configuration or tagging context.
            xmlReader.ReadChildren("GenericDataObject", r => ReadGenericDataObjectChild(r, returnValue, culture, dateCustomFormatString, isChangeTrackingRequired));
            xmlReader.ReadToNextElement();

            // Runs after the children are read and before tracking starts, so the adaptor swap is
            // made while the object is not yet tracking changes.
            ReplaceTemplateDataAdaptor(returnValue);

            if (isChangeTrackingRequired)
            {
                returnValue.StartChangeTracking();
            }

            return returnValue; 
        }

        private static bool ReadIsRoundingAdjustmentEnabled(IGenericDataObject dataObject, XmlTextReader xmlReader)
        {
            // A calculation adaptor always has rounding adjustment enabled; for any other adaptor
            // the attribute decides, for example a manual adaptor with no attribute set.
            return dataObject.AdaptorType == typeof(CalculationDataAdaptor).FullName || xmlReader.GetAttributeBoolValue("IsRoundingAdjustmentEnabled");
        }

        private void ReadGenericDataObjectChild(XmlTextReader xmlReader, IGenericDataObject genericDataObject, string culture, string dateCustomFormatString, bool isChangeTrackingRequired)
        {
            // Child names other than these three fall through without any action here.
            switch (xmlReader.Name)
            {
                case "ValueFormatSettings":
                    genericDataObject.DisplayFormat = CreateValueFormatSettings(xmlReader, culture, dateCustomFormatString, isChangeTrackingRequired);
                    break;
                case "Configuration":                        
                    // Each configuration child contributes one entry: its element name is the key,
                    // and its text content, after the namespace update, is the value.
                    xmlReader.ReadChildren("Configuration", r => genericDataObject.Configuration.Add(r.Name, _legacyNamespacesService.UpdateNamespaces(r.ReadElementContentAsStringSafely())));
                    break;
                case "TaggingContext":
                    genericDataObject.TaggingContext = TaggingContext.ReadTaggingContext(xmlReader);
                    break;
            }
        }

        public IGenericDataObject Create()
        {
            // A document that is not DPM, or no current document at all, counts as non-fixed, so
            // tracking starts.
            var isNonFixedFormatDocument = !IsFixedFormatDocument();
            var dataObject = CreateGenericDataObject();
            if (isNonFixedFormatDocument)
            {
                dataObject.StartChangeTracking();
            }

            return dataObject;
        }

        public IGenericDataObject Clone(IGenericDataObject dataObject)
        {
            Ensure.That(dataObject, "dataObject").IsNotNull();

            // The copy starts from Create, so its tracking state follows the current document and
            // not the source object.
            var result = Create();
            result.AdaptorType = (string)dataObject.AdaptorType.Clone();
            result.AdaptorLastReadValue = dataObject.AdaptorLastReadValue;
            result.AdaptorStatus = dataObject.AdaptorStatus;
            // Scales, display format and tagging context are copied through their own Clone
            // methods, and a null source stays null through the null-conditional.
            result.DestinationScale = (IScale)dataObject.DestinationScale?.Clone();
            result.DisplayFormat = (IValueFormatSettings)dataObject.DisplayFormat?.Clone();
            result.FormattedDisplayValue = dataObject.FormattedDisplayValue;
            result.FormattedXbrlValue = dataObject.FormattedXbrlValue;
            result.RoundingAdjustment = dataObject.RoundingAdjustment;
            result.SourceScale = (IScale)dataObject.SourceScale?.Clone();
            result.CaseType = dataObject.CaseType;
            result.Type = dataObject.Type;
            result.Value = dataObject.Value;
            result.ReverseValueSignage = dataObject.ReverseValueSignage;
            result.IsDestinationScaleEnabled = dataObject.IsDestinationScaleEnabled;
            result.IsRoundingAdjustmentEnabled = dataObject.IsRoundingAdjustmentEnabled;
            result.IsSignificantDecimalsEnabled = dataObject.IsSignificantDecimalsEnabled;
            result.IsSourceScaleEnabled = dataObject.IsSourceScaleEnabled;
            result.IsTransformationRuleEnabled = dataObject.IsTransformationRuleEnabled;
            result.IsValueEnabled = dataObject.IsValueEnabled;
            result.SupportsConfiguration = dataObject.SupportsConfiguration;
            result.LinkSourceAndDestinationScale = dataObject.LinkSourceAndDestinationScale;
            result.DoNotPrint = dataObject.DoNotPrint;
            result.TaggingContext = (TaggingContext)dataObject.TaggingContext?.Clone();
            // Configuration entries are injected into the new object's own collection rather than
            // sharing the source's collection.
            result.Configuration.Inject(dataObject.Configuration);

            return result;
        }

        private IGenericDataObject CreateGenericDataObject()
        {
            // The only place where objects are constructed, so all three creation paths share the
            // injected tracker.
            return new GenericDataObject(_propertyChangeTracker);
        }

        private static string InternValueToPreventHighMemoryUsage(string value)
        {
            return string.Intern(value);
        }

        private IValueFormatSettings CreateValueFormatSettings(XmlTextReader xmlReader, string culture, string dateCustomFormatString, bool isChangeTrackingRequired)
        {
            var displayFormat = _valueFormatSettingsFactory.ReadValueFormatSettings(xmlReader, culture, dateCustomFormatString);

            // Caps significant decimals at 10; for example, 12 becomes 10 and 7 stays 7.
            if (displayFormat.SignificantDecimals > 10u)
            {
                displayFormat.SignificantDecimals = 10u;
            }

            if (isChangeTrackingRequired)
            {
                displayFormat.StartChangeTracking();
            }
            
            return displayFormat;
        }

        private static void ReplaceTemplateDataAdaptor(IGenericDataObject dataObject)
        {
            // This is a substring test, so any adaptor type name that contains TemplateDataAdaptor
            // triggers the replacement.
            if (!dataObject.AdaptorType.Contains("TemplateDataAdaptor")) return;

            // The order is fixed: switch the adaptor to manual, copy the destination scale into
            // the source scale, then notify listeners.
            ChangeAdaptorTypeToManual(dataObject);
            ReplaceSourceScaleWithDestinationScale(dataObject);
            RaiseTemplateDataAdaptorFoundEvent();
        }

        private static void ChangeAdaptorTypeToManual(IGenericDataObject dataObject)
        {
            dataObject.AdaptorType = typeof(ManualDataAdaptor).FullName;
            // The value and source scale are enabled, matching the rule that ReadGenericDataObject
            // applies to manual adaptors.
            dataObject.IsValueEnabled = true;
            dataObject.IsSourceScaleEnabled = true;
        }

        private static void ReplaceSourceScaleWithDestinationScale(IGenericDataObject dataObject)
        {
            // Assigns the same scale instance, so source and destination then refer to one object.
            dataObject.SourceScale = dataObject.DestinationScale;
        }

        private static void RaiseTemplateDataAdaptorFoundEvent()
        {
            // Raised through the static DomainEvents, once for each object that is replaced.
            DomainEvents.Raise(new TemplateDataAdaptorFoundEvent());
        }

        private static IScale GetDestinationScale(XmlTextReader xmlReader)
        {
            // A destinationScaleId attribute marks a variable scale reference; without one, the
            // plain destinationScale attribute is parsed as an ordinary scale.
            var destinationScaleIdAttribute = xmlReader.GetAttributeValue("destinationScaleId");
            if (destinationScaleIdAttribute == null)
            {
                return GetScaleFromXml("destinationScale", xmlReader);
            }

            // new Guid throws FormatException when the id text is not a valid GUID, and the
            // reference's Value comes from the destinationScale attribute as an integer.
            return new VariableScaleReference(new Guid(destinationScaleIdAttribute), xmlReader.GetAttributeValue("destinationScaleName")) { Value = xmlReader.GetAttributeIntValue("destinationScale") };
        }

        private static IScale GetScaleFromXml(string scaleName, XmlTextReader xmlReader)
        {
            var scaleAttribute = xmlReader.GetAttributeValue(scaleName);

            int scaleValue;
            // A missing attribute or a non-integer value gives null; for example, "3" gives
            // Scale.GetScale(3) and "abc" gives null.
            return scaleAttribute == null || !int.TryParse(scaleAttribute, out scaleValue) 
                            ? null
                            : Scale.GetScale(scaleValue);
        }

        private bool IsFixedFormatDocument()
        {
            // A null current document short-circuits to false through the null-conditional and the
            // ?? fallback.
            return _currentDocumentService.CurrentDocument?.IsDPMDocument ?? false;
        }
    }
}
