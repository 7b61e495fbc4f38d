/*
 * Turns a submitting authority element read from a taxonomy package into a selector item of the
 * submitting-authority kind. It fills the XBRL and Inline XBRL format settings, the Inline XBRL
 * version and transformation rule map defaults, and the optional file naming convention. It then
 * converts each taxonomy group through the injected group converter, with the new item as parent.
 * The jurisdiction converter calls it for each of its authorities, so these items form the middle
 * level of the selector tree.
 */
using System.Linq;
using SuccincT.Options;
using Data;
using Services.Serialization.TaxonomyLoading.Tax;
using FileNamingConvention = Data.FileNamingConvention;
using TaxonomyData;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class SubmittingAuthorityConverter : TaxonomyNodeConverterBase, ISubmittingAuthorityConverter
    {
        private readonly ITaxonomyGroupConverter _taxonomyGroupConverter;

        public SubmittingAuthorityConverter(ITaxonomyGroupConverter taxonomyGroupConverter)
        {
            _taxonomyGroupConverter = taxonomyGroupConverter;
        }

        public TaxonomySelectorItem Convert(SubmittingAuthority element, TaxonomySelectorItem parentItem)
        {
            // The base helper creates the item from the element and parentItem; the item type and
            // all settings below are set on it afterwards.
            var newItem = CreateTaxonomySelectorItem(element, parentItem);
            newItem.ItemType = TaxonomySelectorItemType.SubmittingAuthority;
            // A missing settings element yields default XmlFormatSettings, never null.
            newItem.XbrlFormatSettings = element.XbrlFormatSettings == null 
                ? new XmlFormatSettings() 
                : new XmlFormatSettings { UseXMLHeader = element.XbrlFormatSettings.UseXmlHeader };
            // The Inline XBRL settings copy two more flags than the plain XBRL settings: the byte
            // order mark and whether the root element gets a language attribute.
            newItem.IXbrlFormatSettings = element.IXbrlFormatSettings == null 
                ? new XmlFormatSettings() 
                : new XmlFormatSettings 
                { 
                    UseXMLHeader = element.IXbrlFormatSettings.UseXmlHeader,
                    UseByteOrderMark = element.IXbrlFormatSettings.UseBom,
                    ShouldAddLanguageAttributeToRoot = element.IXbrlFormatSettings.ShouldAddLanguageAttributeToRoot
                };
            // When the package gives no version, Inline XBRL "1.1" is assumed, and the TRR1
            // default map is used for a missing transformation rule map.
            newItem.InlineXbrlSupportedVersion = element.InlineXbrlSupportedVersion ?? "1.1";
            newItem.TransformationRuleMap = element.TransformationRuleMap ?? TransformationRuleMap.GetTRR1DefaultMap();
            newItem.FileNamingConvention = TryConvertFileNamingConvention(element.FileNamingConvention);
            // Groups are converted only after the item's own settings are set, and each one
            // receives newItem as its parent; they keep the order the package gives.
            newItem.Children.AddRange(element.TaxonomyGroups.Select(tg => _taxonomyGroupConverter.Convert(tg, newItem)));
            // Taken as is; a null value is passed through.
            newItem.SubmittableTaxonomyEntriesPerDocument = element.TaxonomyEntries;
            return newItem;
        }

        private static Option<FileNamingConvention> TryConvertFileNamingConvention(Tax.FileNamingConvention fileNamingConvention)
        {
            if (fileNamingConvention == null)
            {
                return Option<FileNamingConvention>.None();
            }

            // Converted through the implicit conversion to Some; a missing element becomes None,
            // not an empty convention.
            return new FileNamingConvention(
                fileNamingConvention.FileNames.Select(ConvertFileName),
                fileNamingConvention.Parameters.Select(ConvertParameter));
        }

        /// <summary>
        /// Type and pattern are copied one to one; the pattern is not checked here.
        /// </summary>
        private static Data.FileName ConvertFileName(Tax.FileName fileName)
        {
            return new Data.FileName(fileName.Type, fileName.Pattern);
        }

        /// <summary>
        /// Dispatches on the runtime subtype: an automatic parameter keeps its name, output type
        /// and format, and a manual one also carries its label, pattern and error message.
        /// </summary>
        private static Data.ParameterBase ConvertParameter(Tax.ParameterBase parameterBase)
        {
            var automaticParameter = parameterBase as Tax.AutomaticParameter;
            if (automaticParameter != null)
            {
                return new Data.AutomaticParameter(automaticParameter.Name, automaticParameter.OutputType, automaticParameter.Format);
            }

            var manualParameter = parameterBase as Tax.ManualParameter;
            if (manualParameter != null)
            {
                return new Data.ManualParameter(manualParameter.Name, manualParameter.OutputType, manualParameter.Format, manualParameter.Label, manualParameter.Pattern, manualParameter.ErrorMessage);
            }

            // Only automatic and manual parameters are supported; any other subtype stops the
            // whole conversion.
            throw new System.ArgumentOutOfRangeException($"Unknown '{parameterBase.GetType().Name}' parameter type");
        }
    }
}
