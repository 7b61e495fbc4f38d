using System;
using System.Collections.Generic;
using Data;
using Data.Enums;
using Data.Interfaces;
using TaxonomyData;

namespace Services.Contracts.Validation
{
    public interface IValidationService
    {

        /// <summary>
        /// Validates one tagged value against the given custom type list; culture governs how
        /// numbers and dates in the value are read.
        /// </summary>
        ValidationResult ValidateTag(string culture, IReadOnlyList<XbrlCustomType> types, IGenericDataObject data, string typeName, string elementName, string taxonomyId, bool isDpmMode);

        /// <summary>
        /// Members depend on the element as well as the type, and DPM mode can change which members
        /// apply.
        /// </summary>
        IReadOnlyList<EnumMember> GetEnumerationMembers(string typeName, string taxonomyId, string elementName, bool isDpmMode);

        IReadOnlyList<EnumMember> GetEnumerationMembers(string typeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode);

        /// <summary>
        /// Read-only status is decided from both the resolved data type and the raw XBRL type name
        /// within a taxonomy.
        /// </summary>
        bool IsTagReadOnly(DataType dataType, string xbrlType, string taxonomyId);

        bool DoesTagTypeHaveRestrictions(string xbrlType, string taxonomyId);

        bool IsIntegerType(string xbrlType, string taxonomyId);

        DataType GetTagDataType(XbrlCustomType type);
        
        /// <summary>
        /// Resolves without a taxonomy, so only type names known apart from any taxonomy can map
        /// here.
        /// </summary>
        DataType GetTagDataType(string typeName);

        DataType GetTagDataType(string typeName, string taxonomyId);

        DataType GetTagDataType(string typeName, ApplicationTaxonomy taxonomy);

        /// <summary>
        /// Gives the numeric kind of a type within a taxonomy, which governs scaling and integer
        /// checks.
        /// </summary>
        NumericTypeEnum GetNumericType(string typeName, string taxonomyId);

        NumericTypeEnum GetNumericType(string typeName, ApplicationTaxonomy taxonomy);

        ValidationResult ValidateValue(string culture, string value, string typeName, string elementName, string taxonomyId, bool isDpmMode);
        
        ValidationResult ValidateValue(string culture, string value, XbrlCustomType typeDefinition, bool isDpmMode);

        /// <summary>
        /// Validates the stored value after the scales that apply to the data object, so a value
        /// valid unscaled can fail once scaled.
        /// </summary>
        ValidationResult ValidateValueTakingAccountScales(IGenericDataObject dataObject, string taxonomyId);

        string GetFormattedValue(IGenericDataObject data, string taxonomyId, bool isDpmMode, ITagAnchor anchor = null);

        /// <summary>
        /// Overload that can return the XBRL-formatted form instead of the display form; the
        /// element name lets element-level rules apply to the same type.
        /// </summary>
        string GetFormattedValue(IGenericDataObject data, string taxonomyId, bool isXbrlFormattedValue, string elementName, bool isDpmMode, ITagAnchor anchor = null);

        string GetFormattedValue(IGenericDataObject data, ApplicationTaxonomy taxonomy, bool isXbrlFormattedValue, string elementName, bool isDpmMode, ITagAnchor anchor = null);

        /// <summary>
        /// Display format settings are passed in explicitly here, so the caller's settings govern
        /// output instead of any taxonomy defaults.
        /// </summary>
        string GetFormattedValue(IGenericDataObject data, ApplicationTaxonomy taxonomy, IValueFormatSettings displayFormat, bool isXbrlFormattedValue, string elementName, bool isDpmMode, ITagAnchor anchor = null);

        /// <summary>
        /// Whether a document that has an item of the specified type can use documentUseReversedSignConvention, or should be using always InfoPath nagative sgin convention
        /// </summary>
        /// <param name="typeName">the datatype name</param>
        /// <param name="taxonomy">taxonomy at which the value is found</param>
        /// <returns>Whether the reversed sigh convention can be use</returns>
        bool CanUseReversedSignageConvention(string typeName, ApplicationTaxonomy taxonomy);

        /// <summary>
        /// Returns this tag's value as an integer, decimal, string etc. according to the data-type of the tag
        /// </summary>
        /// <param name="taxonomyId">taxonomy id at which the value is found</param>
        /// <returns>tag's value as an suitable typed object</returns>
        IComparable TryParseInvariantValue(IGenericDataObject data, string taxonomyId);

        /// <summary>
        /// Gets the Xbrl Actual value for this tag, taking into account tag type, the document scales and 
        ///  whether the reversed sign convention flag is used when creating the XBRL instance
        /// </summary>
        /// <param name="taxonomyId">taxonomy id at which the value is found</param>
        /// <param name="useReversedSignage">
        /// whether to adapt the value to use the documentUses InfoPath sign convention (negative values) or the Document 
        ///                                             Engine/Regulator sign convention (possibly in some occasions positive or even zero values)
        /// </param>
        IComparable GetXbrlActualValue(IGenericDataObject data, string taxonomyId, bool useReversedSignage, bool useRoundingAdjustment = true, bool useDestinationScale = false);

        /// <summary>
        /// Gets the translated value for another tag, taking into account that its scale factor may be different either due to a different scale set at tag level and/or at xbrl instance level scale.
        /// </summary>
        IComparable GetTranslatedValue(IGenericDataObject data, string taxonomyId, IScale sourceScale, bool useReversedSignageConvention, bool useRoundingAdjustment, bool useDestinationScale);

        /// <summary>
        /// Checks a group of tuple items against the tuple definition node; the result is a message
        /// string rather than a ValidationResult, so callers read the outcome from the text.
        /// </summary>
        string ValidateTuple(TupleValidationType type, TaxonomyNode definition, IEnumerable<IXbrlDisplayItem> items, string taxonomyId);

        /// <summary>
        /// The override flags and the destination scale take effect only for this call; with the
        /// defaults the document's own negative, zero and scale settings apply.
        /// </summary>
        string GetDisplayableValue(IRatDocument document, ITagAnchor targetAnchor, string culture, bool overrideUseBracketsForNegative = false, bool overrideDashesForZeros = false, Scale overridableDestinationScaleForDisplay = null);

        /// <summary>
        /// This method will search for instances and build a string composed by its short qname format (prefix:qname).
        /// </summary>
        /// <param name="typeName">The datatype name</param>
        /// <param name="elementName">the element name</param>
        /// <param name="taxonomyId">the taxonomy id</param>
        /// <param name="isDPMDocument">Whether the document is in DPM mode</param>
        /// <param name="valueToLookFor">the value to look for</param>
        string GetQnameTechnicalValueIfPresent(string typeName, string elementName, string taxonomyId, bool isDPMDocument, string valueToLookFor);

    }
}
