/*
 * Checks values entered for XBRL-style tags against taxonomy types and their restriction facets,
 * and turns stored invariant values into display strings, XBRL strings and scaled numbers. Types
 * come from the taxonomy service: from a named taxonomy when an id is given, otherwise from the
 * service's own lookup by type name. Validation first parses the value for its base type and runs
 * restriction facets only when that step added no error. Both steps append to one shared
 * StringBuilder and set flags on a ValidationResult passed by reference. The formatting and value
 * methods apply sign reversal, a rounding adjustment and source-to-destination scale factors per
 * base type, and display format strings are built from the injected non-positive value settings.
 * In DPM mode empty values skip validation and pick lists gain a leading null member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Common.Extensions;
using System.Globalization;
using Data;
using Data.Enums;
using Data.Interfaces;
// ReSharper disable ConvertIfStatementToSwitchStatement
using EnsureThat;
using Common;
using Common.Logging;
using Kent.Boogaart.HelperTrinity;
using Common.Collections;
using Common.Constants;
using Common.Helpers;
using Prism.Logging;
using Services.Contracts;
using Services.Contracts.Taxonomy;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services
{
    /// <summary>
    /// Keeps no state between calls beyond its injected services, two fixed boolean pick lists and
    /// a shared Random used for error-message examples.
    /// </summary>
    internal sealed class ValidationService : IValidationService
    {
        /// <summary>
        /// Numeric input may carry surrounding spaces, a leading sign, a decimal point and group
        /// separators of the given culture. Exponents, currency symbols and parentheses are
        /// rejected, so "1e3" or "(5)" fail type validation. For integer types a decimal point
        /// passes only when the digits after it are all zeros, so "12.00" parses as 12 but "12.5"
        /// fails.
        /// </summary>
        private const NumberStyles NumericParsingStyles = NumberStyles.AllowLeadingWhite
                                                          | NumberStyles.AllowTrailingWhite
                                                          | NumberStyles.AllowLeadingSign
                                                          | NumberStyles.AllowDecimalPoint
                                                          | NumberStyles.AllowThousands;

        private readonly ITaxonomyService _taxonomyService;
        private readonly Func<ManualDataAdaptor> _manualDataAdaptorFactory;
        private readonly IFreeFormatTableAnchorService _freeFormatTableAnchorService;
        private readonly IValueParsingService _valueParsingService;
        private readonly INonPositiveValuesDisplayingSettings _nonPositiveValuesDisplayingSettings;
        private readonly ILoggerFacadeEx _logger;
        /// <summary>
        /// Picks which of a pattern restriction's examples appears in its error message, so
        /// repeated failures can show different examples.
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// Free-format pick list for boolean types: true and false only, with no empty choice.
        /// </summary>
        private static readonly IReadOnlyList<EnumMember> FreeFormatBoolEnumeration = new List<EnumMember>
        {
            EnumMember.TrueValue,
            EnumMember.FalseValue
        };

        /// <summary>
        /// DPM pick list for boolean types; the null member comes first, so an empty choice is
        /// offered and sits at index 0.
        /// </summary>
        private static readonly IReadOnlyList<EnumMember> DpmBoolEnumeration = new List<EnumMember>
        {
            EnumMember.NullValue,
            EnumMember.TrueValue,
            EnumMember.FalseValue
        };

        /// <summary>
        /// Each dependency is required and checked before any field is set, so a null argument
        /// fails construction rather than a later call.
        /// </summary>
        public ValidationService(ITaxonomyService taxonomyService, Func<ManualDataAdaptor> manualDataAdaptorFactory, IFreeFormatTableAnchorService freeFormatTableAnchorService, IValueParsingService valueParsingService, INonPositiveValuesDisplayingSettings nonPositiveValuesDisplayingSettings, ILoggerFacade logger)
        {
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(manualDataAdaptorFactory, "manualDataAdaptorFactory").IsNotNull();
            Ensure.That(freeFormatTableAnchorService, "freeFormatTableAnchorService").IsNotNull();
            Ensure.That(valueParsingService, "valueParsingService").IsNotNull();
            Ensure.That(nonPositiveValuesDisplayingSettings, "nonPositiveValuesDisplayingSettings").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();
            _taxonomyService = taxonomyService;
            _manualDataAdaptorFactory = manualDataAdaptorFactory;
            _freeFormatTableAnchorService = freeFormatTableAnchorService;
            _valueParsingService = valueParsingService;
            _nonPositiveValuesDisplayingSettings = nonPositiveValuesDisplayingSettings;
            // The logger must also implement ILoggerFacadeEx, otherwise this cast throws
            // InvalidCastException during construction. The extended interface supplies the
            // IsDebugEnabled flag read by GetXbrlActualValue.
            _logger = (ILoggerFacadeEx)logger;
        }

        /// <summary>
        /// Starts from a valid result and only downgrades it. An unknown type name gives the
        /// not-found message; otherwise every type and restriction error collected by the private
        /// overload is joined into one message. A valid result may still carry RequiresOverride and
        /// OverriddenData set by that overload.
        /// </summary>
        public ValidationResult ValidateTag(string culture, IReadOnlyList<XbrlCustomType> types, IGenericDataObject data, string typeName, string elementName, string taxonomyId, bool isDpmMode)
        {
            // An empty list means the caller supplied no taxonomy types, so the service's base
            // types are searched instead.
            if (types.Count == 0)
                types = _taxonomyService.GetBaseTypes();

            var result = new ValidationResult(true);
            // Matching is on the exact TypeName string, and the first match wins when names
            // repeat.
            var type = types.Where((candidate => candidate.TypeName == typeName)).FirstOrDefault();
            if (type == null)
            {
                result.IsValid = false;
                result.ValidationMessage = string.Format(Properties.Resources.ValidationServiceTypeNotFoundWithinTaxonomy, typeName);
            }
            else
            {
                StringBuilder errorMessage = new StringBuilder();
                ValidateTag(culture, data, type, elementName, taxonomyId, ref errorMessage, ref result, isDpmMode);
                if (errorMessage.Length > 0)
                {
                    result.IsValid = false;
                    result.ValidationMessage = errorMessage.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the id with the taxonomy service directly, without the empty-id guard used by
        /// GetTaxonomy, then defers to the overload below.
        /// </summary>
        public IReadOnlyList<EnumMember> GetEnumerationMembers(string typeName, string taxonomyId, string elementName, bool isDpmMode)
        {
            var taxonomy = _taxonomyService.GetTaxonomy(taxonomyId);
            return GetEnumerationMembers(typeName, taxonomy, elementName, isDpmMode);
        }

        /// <summary>
        /// Chooses the pick list by type kind: enumeration restrictions for enumerated types, a
        /// fixed true/false list for booleans, the element's members for QName types and an empty
        /// list for everything else. A null or empty type name or a null taxonomy gives an empty
        /// list. A name the taxonomy does not know throws ArgumentException, with the type name
        /// passed as the parameter name.
        /// </summary>
        public IReadOnlyList<EnumMember> GetEnumerationMembers(
            string typeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode)
        {
            if (string.IsNullOrEmpty(typeName) || taxonomy == null)
                return new List<EnumMember>();

            var type = taxonomy.GetTypesByName(typeName).FirstOrDefault();
            if (type == null)
                throw new ArgumentException(Properties.Resources.ValidationServiceTypeDoesNotExistWithinCurrentTaxonomy, typeName);

            // Checked before the base type, so an enumerated type with a boolean or QName base
            // still uses its own enumeration restrictions.
            if (type.IsEnumeration)
                return GetEnumerationMembers(type.Restrictions);

            switch (type.BaseType)
            {
                case "System.Boolean":
                    return isDpmMode ? DpmBoolEnumeration : FreeFormatBoolEnumeration;
                case "Data.QName":
                    var enumMemberByElementName = taxonomy.GetEnumMembersByElementName(elementName);
                    if (!isDpmMode)
                        return enumMemberByElementName;
                    // Builds a new list, so the taxonomy's list is not modified. Capacity is count
                    // + 1 for the null member at index 0, which shifts every index that
                    // GetQnameTechnicalValueIfPresent resolves.
                    var membersWithNullValue = new List<EnumMember>(enumMemberByElementName.Count + 1) { EnumMember.NullValue };
                    membersWithNullValue.AddRange(enumMemberByElementName);
                    return membersWithNullValue;
                default:
                    return CollectionEx.Empty<EnumMember>();
            }
        }

        /// <summary>
        /// Date and numeric tags are always read-only. Text tags are read-only only when their type
        /// has a verifiable restriction. Enumeration, QName and unset types never are.
        /// </summary>
        public bool IsTagReadOnly(DataType dataType, string xbrlType, string taxonomyId)
        {
            return dataType == DataType.Date
                || dataType == DataType.Numeric
                || (dataType == DataType.Text && DoesTagTypeHaveRestrictions(xbrlType, taxonomyId));
        }

        /// <summary>
        /// False when the type cannot be found or is an enumeration; otherwise true as soon as one
        /// restriction reports IsVerifiable, so a single qualifying facet is enough.
        /// </summary>
        public bool DoesTagTypeHaveRestrictions(string xbrlType, string taxonomyId)
        {
            var type = TryGetXbrlCustomType(xbrlType, taxonomyId);

            return type != null
                && !type.IsEnumeration
                && type.Restrictions.Any(r => r.Type.IsVerifiable());
        }

        /// <summary>
        /// An unresolved type passes null into the Contains check rather than failing.
        /// </summary>
        public bool IsIntegerType(string xbrlType, string taxonomyId)
        {
            var type = TryGetXbrlCustomType(xbrlType, taxonomyId);
            return BaseTypes.IntegerTypes.Contains(type?.BaseType);
        }

        /// <summary>
        /// Maps a taxonomy type to the editor's data type; a null type gives NotSet, and so does
        /// any base type not listed below.
        /// </summary>
        public DataType GetTagDataType(XbrlCustomType type)
        {
            if (type == null)
                return DataType.NotSet;

            // Enumeration is decided before any base type is looked at, so an enumerated numeric
            // or string type still maps to Enumeration.
            if (type.IsEnumeration)
                return DataType.Enumeration;

            // Every numeric base type, including decimal and floating point, maps to
            // DataType.Numeric.
            if (BaseTypes.NumericTypes.Contains(type.BaseType))
                return DataType.Numeric;

            switch (type.BaseType)
            {
                case "System.DateTime":
                    return DataType.Date;
                // Booleans are edited as a pick list, matching the true/false lists returned by
                // GetEnumerationMembers.
                case "System.Boolean":
                    return DataType.Enumeration;
                case "System.String":
                case "System.Uri":
                    return DataType.Text;
                case "Data.QName":
                    return DataType.QName;
                default:
                    return DataType.NotSet;
            }
        }

        /// <summary>
        /// With no taxonomy the lookup falls back to the service's search by XBRL type name.
        /// </summary>
        public DataType GetTagDataType(string typeName)
        {
            return GetTagDataType(typeName, (ApplicationTaxonomy)null);
        }

        public DataType GetTagDataType(string typeName, string taxonomyId)
        {
            return GetTagDataType(typeName, GetTaxonomy(taxonomyId));
        }

        /// <summary>
        /// Uses the first type found under the name; an empty result gives NotSet instead of an
        /// error.
        /// </summary>
        public DataType GetTagDataType(string typeName, ApplicationTaxonomy taxonomy)
        {
            var xbrlTypes = GetXbrlCustomTypes(taxonomy, typeName);
            if (!xbrlTypes.Any())
                return DataType.NotSet;

            return GetTagDataType(xbrlTypes.First());
        }

        /// <summary>
        /// Resolves the type definition, preferring an element-specific override, then validates
        /// with the element and taxonomy id so QName values are checked against the element's
        /// members.
        /// </summary>
        public ValidationResult ValidateValue(string culture, string value, string typeName, string elementName, string taxonomyId, bool isDpmMode)
        {
            var typeDefinition = GetTypeDefinition(taxonomyId, elementName, typeName);
            return ValidateValue(culture, value, typeDefinition, elementName, taxonomyId, isDpmMode);
        }

        /// <summary>
        /// Order matters: a type definition overridden on the element's taxonomy node replaces the
        /// named type, and only without one is the first type named typeName used. Returns null
        /// when neither exists, which ValidateValue reports as a generic error.
        /// </summary>
        private XbrlCustomType GetTypeDefinition(string taxonomyId, string elementName, string typeName)
        {
            var taxonomy = GetTaxonomy(taxonomyId);
            var overriddenTypeDefinition = GetOverriddenTypeDefinition(elementName, taxonomy);
            if (overriddenTypeDefinition != null)
                return overriddenTypeDefinition;

            return GetXbrlCustomTypes(taxonomy, typeName).FirstOrDefault();
        }

        /// <summary>
        /// Without a taxonomy, or when no node carries the element name, there is no override.
        /// </summary>
        private XbrlCustomType GetOverriddenTypeDefinition(string elementName, ApplicationTaxonomy taxonomy)
        {
            if (taxonomy == null)
                return null;

            var taxonomyNode = taxonomy.TryGetFirstTaxonomyNodeByElementName(elementName);
            return taxonomyNode?.OverriddenTypeDefinition;
        }

        /// <summary>
        /// Passes an empty element name and taxonomy id, so a QName value is only checked for QName
        /// syntax, not against an element's enumeration members.
        /// </summary>
        public ValidationResult ValidateValue(string culture, string value, XbrlCustomType typeDefinition, bool isDpmMode)
        {
            return ValidateValue(culture, value, typeDefinition, string.Empty, string.Empty, isDpmMode);
        }

        /// <summary>
        /// A null value outside DPM fails at once with the null message. Otherwise the value is
        /// parsed for its base type and, only if that produced no error and the value is not an
        /// empty DPM value, checked against the type's restrictions. A null type definition gives
        /// the generic message and skips both steps. For example, in DPM mode an empty string
        /// returns a valid result with no message.
        /// </summary>
        private ValidationResult ValidateValue(
            string culture, string value, XbrlCustomType typeDefinition, string elementName, string taxonomyId, bool isDpmMode)
        {
            var result = new ValidationResult(true);
            var errorMessage = new StringBuilder();

            // DPM mode lets null through because ValidateForType and the restriction step both
            // skip empty DPM values, which leaves them valid. Outside DPM, null is an error but an
            // empty string still goes on to be parsed.
            if (isDpmMode || value != null)
            {
                if (typeDefinition != null)
                    ValidateForType(culture, typeDefinition.BaseType, value, typeDefinition.TypeName, elementName, taxonomyId, ref errorMessage, ref result, isDpmMode);
                else
                    errorMessage.Append(Properties.Resources.ValidationServiceValidateValueErrorMessage);

                if (errorMessage.Length > 0)
                {
                    result.IsValid = false;
                    result.ValidationMessage = errorMessage.ToString();
                }
                else if (!(isDpmMode && string.IsNullOrEmpty(value)))
                {
                    // Restrictions run only when the value parsed as its type and is not an empty
                    // DPM value, because the range checks re-parse it and rely on that.
                    ValidateRestrictions(value, typeDefinition, ref errorMessage, ref result);
                    if (errorMessage.Length > 0)
                    {
                        result.IsValid = false;
                        result.ValidationMessage = errorMessage.ToString();
                    }
                }
            }
            else
            {
                result.IsValid = false;
                errorMessage.Append(Properties.Resources.ValidationServiceValidateValueNullErrorMessage);
                result.ValidationMessage = errorMessage.ToString();
            }
            return result;
        }

        /// <summary>
        /// Only non-blank numeric values are checked; anything else counts as valid. The check
        /// passes when applying sign, scales and rounding adjustment completes. Any exception along
        /// the way, such as an overflow, a failed conversion or a null scale, becomes the single
        /// scaled-value error message.
        /// </summary>
        public ValidationResult ValidateValueTakingAccountScales(IGenericDataObject dataObject, string taxonomyId)
        {
            var tagType = TryGetXbrlType(taxonomyId, dataObject.Type);
            //we are validating only numeric values
            if (string.IsNullOrWhiteSpace(dataObject.Value) || GetTagDataType(tagType) != DataType.Numeric)
                return new ValidationResult(true);

            try
            {
                // The computed value is discarded; only whether the computation throws matters.
                GetValueTakingAccountScales(dataObject,tagType);
                return new ValidationResult(true);
            }
            catch (Exception)
            {
                return new ValidationResult(false) { ValidationMessage = Properties.Resources.ValidationServiceValidateValueTakingAccountScalesErrorMessage };
            }
        }

        /// <summary>
        /// Display formatting, not XBRL formatting, with no element name; the taxonomy is resolved
        /// from the id.
        /// </summary>
        public string GetFormattedValue(IGenericDataObject data,
            string taxonomyId, bool isDpmMode, ITagAnchor anchor = null)
        {
            return GetFormattedValue(data, taxonomyId, false, string.Empty, isDpmMode, anchor);
        }

        public string GetFormattedValue(IGenericDataObject data,
            string taxonomyId, bool isXbrlFormattedValue, string elementName, bool isDpmMode, ITagAnchor anchor = null)
        {
            var taxonomy = GetTaxonomy(taxonomyId);
            return GetFormattedValue(data, taxonomy, isXbrlFormattedValue, elementName, isDpmMode, anchor);
        }

        /// <summary>
        /// Uses the data object's own display format.
        /// </summary>
        public string GetFormattedValue(IGenericDataObject data, ApplicationTaxonomy taxonomy,
            bool isXbrlFormattedValue, string elementName, bool isDpmMode, ITagAnchor anchor = null)
        {
            return GetFormattedValue(data, taxonomy, data.DisplayFormat, isXbrlFormattedValue, elementName, isDpmMode, anchor);
        }

        /// <summary>
        /// Converts a stored invariant value to text. The value is parsed for its base type.
        /// Numeric types then get sign reversal, rounding adjustment and rescaling from the source
        /// to the destination scale before the format string is applied; dates and strings get case
        /// conversion, and QNames are mapped to labels. An unknown type is logged and gives an
        /// empty string. Numeric branches read SourceScale, DestinationScale and
        /// displayFormat.SignificantDecimals, so these must be non-null for numeric values even
        /// though GetFormatString accepts a null display format.
        /// </summary>
        public string GetFormattedValue(IGenericDataObject data, ApplicationTaxonomy taxonomy,
            IValueFormatSettings displayFormat, bool isXbrlFormattedValue, string elementName, bool isDpmMode,
            ITagAnchor anchor = null)
        {
            var xbrlType =
                GetXbrlCustomTypes(taxonomy, data.Type)
                    .FirstOrDefault();

            if (xbrlType == null)
            {
                _logger.Error("xbrlType is null for type '" + data.Type + "'!");
                return string.Empty;
            }

            // QName is exempt because an empty value can still match an enumeration member, such
            // as the DPM null member, and so have a label.
            if (string.IsNullOrEmpty(data.Value) && xbrlType.BaseType != "Data.QName")
                return string.Empty;

            // Each branch below unboxes this to the exact CLR type of the base type, for example
            // long for System.Int64 and int for System.Integer, so the parsing service must return
            // that type. A different boxed type throws InvalidCastException, and a null result
            // throws NullReferenceException when unboxed to a value type.
            IComparable value = _valueParsingService.TryParseInvariantValue(data.Value, xbrlType.BaseType);
            var formatString = GetFormatString(displayFormat, data.Type, isXbrlFormattedValue, anchor);
            // Both are null when there is no display format or transformation rule; ToString then
            // uses the current culture, and an empty format string gives general formatting.
            var formatProvider = displayFormat?.TransformationRule?.GetFormatProvider();

            switch (xbrlType.BaseType)
            {
                case "System.Int64":
                    // Each signed numeric branch applies sign reversal and the rounding adjustment
                    // first, then rescales from the source scale to the destination scale.
                    var int64Value = (long) value;

                    // The adjustment is scaled by 10^(destination − (source + significant
                    // decimals)) and added before rescaling. Example: value 1234, no reversal,
                    // RoundingAdjustment 1, SourceScale 0, DestinationScale 3, SignificantDecimals
                    // 0. The adjustment is 1 × 10^3 = 1000, giving 2234, and the rescaling below
                    // gives 2234 × 1 / 1000 = 2 after integer division.
                    int64Value = (data.ReverseValueSignage ? -1 : 1) * int64Value +
                                 System.Convert.ToInt64(data.RoundingAdjustment
                                                        * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long) displayFormat.SignificantDecimals))));

                    // The XBRL form is written without a minus sign; the absolute value is taken
                    // after the adjustment and before rescaling.
                    if (isXbrlFormattedValue)
                        int64Value = Math.Abs(int64Value);

                    // Multiplying before dividing keeps the source digits until the final integer
                    // division, which truncates toward zero. A negative scale value converts its
                    // factor to 0 here; for example, 10^-2 = 0.01 converts to 0.
                    int64Value = int64Value *
                                 System.Convert.ToInt64(Math.Pow(10, data.SourceScale.Value)) /
                                 System.Convert.ToInt64(Math.Pow(10, data.DestinationScale.Value));
                    
                    return int64Value.ToString(formatString, formatProvider);
                // Unsigned 64-bit values skip sign reversal, the rounding adjustment and the
                // absolute-value step; only the rescaling applies.
                case "System.UInt64":
                    var uInt64Value = (UInt64) value;

                    uInt64Value = System.Convert.ToUInt64(uInt64Value * System.Convert.ToUInt64(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToUInt64(Math.Pow(10, data.DestinationScale.Value)));

                    return uInt64Value.ToString(formatString, formatProvider);
                case "System.Integer":
                    var integerValue = (int) value;

                    integerValue = (data.ReverseValueSignage ? -1 : 1) * integerValue +
                                   System.Convert.ToInt32(data.RoundingAdjustment
                                                          * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long) displayFormat.SignificantDecimals))));

                    if (isXbrlFormattedValue)
                        integerValue = Math.Abs(integerValue);

                    try
                    {
                        // A destination factor that converts to 0 would divide by zero, so the
                        // value shows as 0 instead. Example: DestinationScale −2 gives
                        // Convert.ToInt32(0.01) = 0, and the catch sets the value to 0.
                        integerValue = integerValue * System.Convert.ToInt32(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToInt32(Math.Pow(10, data.DestinationScale.Value));
                    }
                    catch (DivideByZeroException)
                    {
                        integerValue = 0;
                    }
                    
                    return integerValue.ToString(formatString, formatProvider);
                case "System.Int32":
                    var int32Value = (int) value;

                    int32Value = (data.ReverseValueSignage ? -1 : 1) * int32Value +
                                 System.Convert.ToInt32(data.RoundingAdjustment
                                                        * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)displayFormat.SignificantDecimals))));

                    if (isXbrlFormattedValue)
                        int32Value = Math.Abs(int32Value);
                  
                    try
                    {
                        // As in the Integer branch, a destination factor that converts to 0 shows 0.
                        int32Value = int32Value * System.Convert.ToInt32(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToInt32(Math.Pow(10, data.DestinationScale.Value));
                    }
                    catch (DivideByZeroException)
                    {
                        int32Value = 0;
                    }

                    return int32Value.ToString(formatString, formatProvider);
                // As for UInt64, only the rescaling applies.
                case "System.UInt32":
                    var uInt32Value = (UInt32) value;

                    uInt32Value = uInt32Value * System.Convert.ToUInt32(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToUInt32(Math.Pow(10, data.DestinationScale.Value));
                    
                    return uInt32Value.ToString(formatString, formatProvider);
                case "System.Int16":
                    var int16Value = (short) value;

                    // short arithmetic is carried out in int, so each result goes back through
                    // Convert.ToInt16, which throws OverflowException outside the short range
                    // rather than wrapping.
                    int16Value = System.Convert.ToInt16((data.ReverseValueSignage ? System.Convert.ToInt16(-1) : System.Convert.ToInt16(1)) * int16Value +
                                                        System.Convert.ToInt16(data.RoundingAdjustment
                                                         * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)displayFormat.SignificantDecimals)))));

                    if (isXbrlFormattedValue)
                        int16Value = Math.Abs(int16Value);
                    
                    int16Value = System.Convert.ToInt16(int16Value * System.Convert.ToInt16(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToInt16(Math.Pow(10, data.DestinationScale.Value)));

                    return int16Value.ToString(formatString, formatProvider);
                case "System.UInt16":
                    var uInt16Value = (UInt16) value;

                    uInt16Value = System.Convert.ToUInt16(uInt16Value * System.Convert.ToUInt16(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToUInt16(Math.Pow(10, data.DestinationScale.Value)));
                    
                    return uInt16Value.ToString(formatString, formatProvider);
                case "System.Byte":
                    var byteValue = (byte) value;

                    // A byte cannot be negative, so, as for the other unsigned types, its sign is
                    // not reversed.
                    byteValue = System.Convert.ToByte(byteValue +
                                                        System.Convert.ToByte(data.RoundingAdjustment
                                                         * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)displayFormat.SignificantDecimals)))));

                    // Math.Abs has no byte overload, so the value goes through short; for a byte
                    // this never changes the value.
                    if (isXbrlFormattedValue)
                        byteValue = (byte)Math.Abs((short)byteValue);

                    byteValue = System.Convert.ToByte(byteValue * System.Convert.ToByte(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToByte(Math.Pow(10, data.DestinationScale.Value)));
                     
                    return byteValue.ToString(formatString, formatProvider);
                case "System.SByte":
                    var sByteValue = (sbyte) value;

                    // As for Int16, sbyte arithmetic runs in int, and Convert.ToSByte throws
                    // OverflowException outside −128 to 127.
                    sByteValue = System.Convert.ToSByte((data.ReverseValueSignage ? System.Convert.ToSByte(-1) :System.Convert.ToSByte(1)) * sByteValue +
                                                        System.Convert.ToSByte(data.RoundingAdjustment
                                                         * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)displayFormat.SignificantDecimals)))));

                    if (isXbrlFormattedValue)
                        sByteValue = Math.Abs(sByteValue);

                    sByteValue = System.Convert.ToSByte(sByteValue * System.Convert.ToSByte(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToSByte(Math.Pow(10, data.DestinationScale.Value)));
                    
                    return sByteValue.ToString(formatString, formatProvider);
                case "System.Decimal":
                    // Decimal keeps fractional scale factors that the integer branches round to
                    // whole numbers, so negative scales work here. Example: value 12.5,
                    // SourceScale 0, DestinationScale −2, no adjustment: 12.5 × 1 / 0.01 = 1250.
                    var decimalValue = (decimal) value;

                    decimalValue = System.Convert.ToDecimal((data.ReverseValueSignage ? System.Convert.ToDecimal(-1) : System.Convert.ToDecimal(1)) * decimalValue +
                                                        System.Convert.ToDecimal(data.RoundingAdjustment
                                                         * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)displayFormat.SignificantDecimals)))));

                    if (isXbrlFormattedValue)
                        decimalValue = Math.Abs(decimalValue);

                    decimalValue = decimalValue * System.Convert.ToDecimal(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToDecimal(Math.Pow(10, data.DestinationScale.Value));
                    
                    return decimalValue.ToString(formatString, formatProvider);
                case "System.Single":
                    // Floating branches do not throw on overflow; an out-of-range result is
                    // formatted as infinity.
                    var singleValue = (float) value;

                    singleValue = System.Convert.ToSingle((data.ReverseValueSignage ? System.Convert.ToSingle(-1) : System.Convert.ToSingle(1)) * singleValue +
                                                        System.Convert.ToSingle(data.RoundingAdjustment
                                                         * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)displayFormat.SignificantDecimals)))));

                    if (isXbrlFormattedValue)
                        singleValue = Math.Abs(singleValue);

                    singleValue = singleValue * System.Convert.ToSingle(Math.Pow(10, data.SourceScale.Value)) / System.Convert.ToSingle(Math.Pow(10, data.DestinationScale.Value));
                     
                    return singleValue.ToString(formatString, formatProvider);
                case "System.Double":
                    var doubleValue = (double) value;

                    doubleValue = System.Convert.ToDouble((data.ReverseValueSignage ? System.Convert.ToDouble(-1) : System.Convert.ToDouble(1)) * doubleValue +
                                                        System.Convert.ToDouble(data.RoundingAdjustment
                                                         * (Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)displayFormat.SignificantDecimals)))));

                    if (isXbrlFormattedValue)
                        doubleValue = Math.Abs(doubleValue);
                    
                    // Uses the double factors directly, with no narrowing conversion.
                    doubleValue = doubleValue * Math.Pow(10, data.SourceScale.Value) / Math.Pow(10, data.DestinationScale.Value);

                    return doubleValue.ToString(formatString, formatProvider);
                
                // Case conversion applies to the formatted text, so month or day names in the
                // output are affected too.
                case "System.DateTime":
                    DateTime dateTimeValue = (DateTime) value;

                    return FormatStringByCaseType(dateTimeValue.ToString(formatString, formatProvider), data.CaseType);
                case "Data.QName":
                    return GetFormattedQNameValue(data, taxonomy, isXbrlFormattedValue, elementName, isDpmMode);

                case "System.String":
                    // A read-only anchor holding more than one tag shows its precomputed
                    // FormattedDisplayValue when there is one; every other string shows the raw
                    // value. Both then go through case conversion.
                    var stringValue = (anchor != null && anchor.IsReadOnly && !string.IsNullOrEmpty(data.FormattedDisplayValue) &&
                                  anchor.Tags.Count > 1)
                        ? data.FormattedDisplayValue
                        : data.Value;
                
                    return FormatStringByCaseType(stringValue, data.CaseType);
                // Booleans, URIs and other base types are returned as stored, without formatting.
                default:
                    return data.Value;
            }
        }

        /// <summary>
        /// Uses the exact type lookup: with a blank id it searches the base types, otherwise the
        /// named taxonomy. The type must resolve, since its BaseType is read without a null check.
        /// </summary>
        public IComparable TryParseInvariantValue(IGenericDataObject data, string taxonomyId)
        {
            var xbrlType = TryGetXbrlType(taxonomyId, data.Type);
            return _valueParsingService.TryParseInvariantValue(data.Value, xbrlType.BaseType);
        }

        /// <summary>
        /// Produces the numeric value an XBRL fact should carry. For each base type it reverses the
        /// sign if the data says so and adds the rounding adjustment. It then rescales by 10^source
        /// / 10^destination and optionally applies the reversed signage convention. Finally it
        /// either keeps the value at destination scale or multiplies by the destination factor to
        /// restore full units. Each absent input, from null data to a null display format, yields
        /// string.Empty rather than an exception, so callers must handle a string result. UInt16,
        /// UInt32 and UInt64 skip both sign steps and the adjustment; Byte skips the sign steps but
        /// takes the adjustment.
        /// </summary>
        public IComparable GetXbrlActualValue(
            IGenericDataObject data, string taxonomyId, bool useReversedSignageConvetion, bool useRoundingAdjustment = true, bool useDestinationScale = false)
        {
            // Read once, so the debug messages are built only when debug logging is on.
            bool isDebugEnabled = _logger.IsDebugEnabled;
            if (isDebugEnabled)
                _logger.Debug("[ValidationService] Enter to GetXbrlActualValue: taxonomyId:" + taxonomyId + "; " + string.Format("{0}:{1}; ", "useReversedSignageConvetion", useReversedSignageConvetion) + string.Format("{0}:{1}; ", "useRoundingAdjustment", useRoundingAdjustment) + string.Format("{0}:{1}; ", "useDestinationScale", useDestinationScale));
            if (data == null)
            {
                _logger.Debug("[ValidationService] data is NULL! Error! Returning empty.");
                return string.Empty;
            }
            if (string.IsNullOrEmpty(data.Value))
            {
                _logger.Debug("[ValidationService] Value is NULL. OK. Returning empty.");
                return string.Empty;
            }
            var xbrlType = TryGetXbrlType(taxonomyId, data.Type);
            if (xbrlType == null)
            {
                _logger.Debug("[ValidationService] xbrlType is NULL! OK? Returning empty.");
                return string.Empty;
            }
            if (isDebugEnabled)
                _logger.Debug("[ValidationService] BaseType is " + xbrlType.BaseType + ".");
            var parsedValue = _valueParsingService.TryParseInvariantValue(data.Value, xbrlType.BaseType);
            if (parsedValue == null)
            {
                _logger.Debug("[ValidationService] Parsed invariant value is NULL! Error! Returning empty.");
                return string.Empty;
            }
            if (isDebugEnabled)
                _logger.Debug(string.Format("[ValidationService] Parsed invariant value is {0}.", (object)parsedValue));
            if (data.DestinationScale == null)
            {
                _logger.Error("[ValidationService] DestinationScale is NULL! Error! Returning empty.");
                return string.Empty;
            }
            if (isDebugEnabled)
                _logger.Debug("[ValidationService] DestinationScale is " + data.DestinationScale.Description + ".");
            if (data.SourceScale == null)
            {
                _logger.Error("[ValidationService] SourceScale is NULL! Error! Returning empty.");
                return string.Empty;
            }
            if (isDebugEnabled)
                _logger.Debug("[ValidationService] SourceScale is " + data.SourceScale.Description + ".");
            if (data.DisplayFormat == null)
            {
                _logger.Error("[ValidationService] DisplayFormat is NULL! Error! Returning empty.");
                return string.Empty;
            }
            if (isDebugEnabled)
                _logger.Debug(string.Format("[ValidationService] {0} is {1}.", "SignificantDecimals", data.DisplayFormat.SignificantDecimals));

            // With rounding on, the adjustment is scaled by 10^(destination − (source +
            // significant decimals)). Example: RoundingAdjustment 1, DestinationScale 3,
            // SourceScale 0 and SignificantDecimals 1 give 1 × 10^2 = 100. With rounding off it is
            // 0 in every branch.
            var roundingAdjustment = useRoundingAdjustment
                ? data.RoundingAdjustment * Math.Pow(10, data.DestinationScale.Value - (data.SourceScale.Value + (long)data.DisplayFormat.SignificantDecimals))
                : 0d;
            var sourceScaleFactor = Math.Pow(10, data.SourceScale.Value);
            var destinationScaleFactor = Math.Pow(10, data.DestinationScale.Value);

            switch (xbrlType?.BaseType)
            {
                case "System.Int64":
                    var int64Value = (long)parsedValue;
                    var int64Sign = data.ReverseValueSignage ? System.Convert.ToInt64(-1) : System.Convert.ToInt64(1);
                    int64Value = System.Convert.ToInt64(int64Sign * int64Value + System.Convert.ToInt64(roundingAdjustment));
                    int64Value = int64Value * System.Convert.ToInt64(sourceScaleFactor) / System.Convert.ToInt64(destinationScaleFactor);
                    // Applied after rescaling and independent of ReverseValueSignage, which acts
                    // before it; when both are set, the two flips cancel.
                    int64Value *= useReversedSignageConvetion ? -1 : 1;
                    // A conditional of long and double has type double, so both arms box a double
                    // here. The same holds for the Int32, UInt32, Int16, Byte, SByte and Single
                    // branches. Example: 1234 at SourceScale 3 and DestinationScale 0 becomes 1234
                    // × 1000 / 1 = 1234000 and is returned as 1234000.0. Only Integer (int),
                    // UInt64 (ulong), UInt16 (ushort) and Decimal (decimal) keep their own type,
                    // and Double stays double.
                    return (IComparable)(useDestinationScale ? int64Value : int64Value * destinationScaleFactor);
                case "System.UInt64":
                    var uInt64Value = (ulong)parsedValue;
                    // No sign reversal or rounding adjustment for ulong; only the rescaling and,
                    // for full units, the destination factor.
                    uInt64Value = System.Convert.ToUInt64(uInt64Value * System.Convert.ToUInt64(sourceScaleFactor) / System.Convert.ToUInt64(destinationScaleFactor));
                    return useDestinationScale ? uInt64Value : System.Convert.ToUInt64(uInt64Value * System.Convert.ToUInt64(destinationScaleFactor));
                case "System.Integer":
                    var integerValue = (int)parsedValue;
                    var integerSign = data.ReverseValueSignage ? System.Convert.ToInt32(-1) : System.Convert.ToInt32(1);
                    integerValue = System.Convert.ToInt32(integerSign * integerValue + System.Convert.ToInt32(roundingAdjustment));
                    try
                    {
                        // As in GetFormattedValue, a destination factor that converts to 0 makes
                        // the integer result 0 instead of throwing.
                        integerValue = integerValue * System.Convert.ToInt32(sourceScaleFactor) / System.Convert.ToInt32(destinationScaleFactor);
                    }
                    catch (DivideByZeroException)
                    {
                        integerValue = 0;
                    }
                    integerValue *= useReversedSignageConvetion ? -1 : 1;
                    // Both arms are int here, so this is the only signed integer branch that
                    // returns a boxed int. Convert.ToInt32 rounds the full-unit product to the
                    // nearest whole number.
                    return useDestinationScale ? integerValue : System.Convert.ToInt32(integerValue * destinationScaleFactor);
                case "System.Int32":
                    var int32Value = (int)parsedValue;
                    var int32Sign = data.ReverseValueSignage ? System.Convert.ToInt32(-1) : System.Convert.ToInt32(1);
                    int32Value = System.Convert.ToInt32(int32Sign * int32Value + System.Convert.ToInt32(roundingAdjustment));
                    int32Value = int32Value * System.Convert.ToInt32(sourceScaleFactor) / System.Convert.ToInt32(destinationScaleFactor);
                    int32Value *= useReversedSignageConvetion ? -1 : 1;
                    return (IComparable)(useDestinationScale ? int32Value : int32Value * destinationScaleFactor);
                case "System.UInt32":
                    var uInt32Value = (uint)parsedValue;
                    uInt32Value = uInt32Value * System.Convert.ToUInt32(sourceScaleFactor) / System.Convert.ToUInt32(destinationScaleFactor);
                    return (IComparable)(useDestinationScale ? uInt32Value : uInt32Value * destinationScaleFactor);
                case "System.Int16":
                    var int16Value = (short)parsedValue;
                    var int16Sign = data.ReverseValueSignage ? System.Convert.ToInt16(-1) : System.Convert.ToInt16(1);
                    int16Value = System.Convert.ToInt16(int16Sign * int16Value + System.Convert.ToInt16(roundingAdjustment));
                    int16Value = System.Convert.ToInt16(int16Value * System.Convert.ToInt16(sourceScaleFactor) / System.Convert.ToInt16(destinationScaleFactor));
                    int16Value = (short)(int16Value * (useReversedSignageConvetion ? -1 : 1));
                    return (IComparable)(useDestinationScale ? int16Value : int16Value * destinationScaleFactor);
                case "System.UInt16":
                    var uInt16Value = (ushort)parsedValue;
                    uInt16Value = System.Convert.ToUInt16(uInt16Value * System.Convert.ToUInt16(sourceScaleFactor) / System.Convert.ToUInt16(destinationScaleFactor));
                    return useDestinationScale ? uInt16Value : System.Convert.ToUInt16(uInt16Value * destinationScaleFactor);
                case "System.Byte":
                    var byteValue = (byte)parsedValue;
                    // A byte cannot be negative, so, as for the other unsigned types, neither sign
                    // flag reverses it.
                    byteValue = System.Convert.ToByte(byteValue + System.Convert.ToByte(roundingAdjustment));
                    byteValue = System.Convert.ToByte(byteValue * System.Convert.ToByte(sourceScaleFactor) / System.Convert.ToByte(destinationScaleFactor));
                    return (IComparable)(useDestinationScale ? byteValue : byteValue * destinationScaleFactor);
                case "System.SByte":
                    var sByteValue = (sbyte)parsedValue;
                    var sByteSign = data.ReverseValueSignage ? System.Convert.ToSByte(-1) : System.Convert.ToSByte(1);
                    sByteValue = System.Convert.ToSByte(sByteSign * sByteValue + System.Convert.ToSByte(roundingAdjustment));
                    sByteValue = System.Convert.ToSByte(sByteValue * System.Convert.ToSByte(sourceScaleFactor) / System.Convert.ToSByte(destinationScaleFactor));
                    sByteValue *= useReversedSignageConvetion ? System.Convert.ToSByte(-1) : System.Convert.ToSByte(1);
                    return (IComparable)(useDestinationScale ? sByteValue : sByteValue * destinationScaleFactor);
                case "System.Decimal":
                    var decimalValue = (decimal)parsedValue;
                    var decimalSign = data.ReverseValueSignage ? System.Convert.ToDecimal(-1) : System.Convert.ToDecimal(1);
                    decimalValue = System.Convert.ToDecimal(decimalSign * decimalValue + System.Convert.ToDecimal(roundingAdjustment));
                    decimalValue = decimalValue * System.Convert.ToDecimal(sourceScaleFactor) / System.Convert.ToDecimal(destinationScaleFactor);
                    decimalValue *= useReversedSignageConvetion ? System.Convert.ToDecimal(-1) : System.Convert.ToDecimal(1);
                    return useDestinationScale ? decimalValue : decimalValue * System.Convert.ToDecimal(destinationScaleFactor);
                case "System.Single":
                    var singleValue = (float)parsedValue;
                    var singleSign = data.ReverseValueSignage ? System.Convert.ToSingle(-1) : System.Convert.ToSingle(1);
                    singleValue = System.Convert.ToSingle(singleSign * singleValue + System.Convert.ToSingle(roundingAdjustment));
                    singleValue = singleValue * System.Convert.ToSingle(sourceScaleFactor) / System.Convert.ToSingle(destinationScaleFactor);
                    singleValue *= useReversedSignageConvetion ? System.Convert.ToSingle(-1) : System.Convert.ToSingle(1);
                    return (IComparable)(useDestinationScale ? singleValue : singleValue * destinationScaleFactor);
                case "System.Double":
                    var doubleValue = (double)parsedValue;
                    var doubleSign = data.ReverseValueSignage ? System.Convert.ToDouble(-1) : System.Convert.ToDouble(1);
                    // The adjustment is already a double, so it is added without conversion.
                    doubleValue = System.Convert.ToDouble(doubleSign * doubleValue + roundingAdjustment);
                    doubleValue = doubleValue * sourceScaleFactor / destinationScaleFactor;
                    doubleValue *= useReversedSignageConvetion ? System.Convert.ToDouble(-1) : System.Convert.ToDouble(1);
                    return useDestinationScale ? doubleValue : doubleValue * destinationScaleFactor;
                // Non-numeric types such as DateTime, Boolean or QName return the stored string
                // unchanged.
                default:
                    return data.Value;
            }
        }

        /// <summary>
        /// An empty id gives a null taxonomy, so the type is found through the service's lookup
        /// instead.
        /// </summary>
        public NumericTypeEnum GetNumericType(string typeName, string taxonomyId)
        {
            return GetNumericType(typeName, GetTaxonomy(taxonomyId));
        }

        /// <summary>
        /// Classifies a numeric type by its direct subtype restriction. Non-numeric base types
        /// return NotSet, and a numeric type with none of the four subtypes returns Other. The type
        /// must resolve, since its BaseType is read without a null check.
        /// </summary>
        public NumericTypeEnum GetNumericType(string typeName, ApplicationTaxonomy taxonomy)
        {
            var type = taxonomy != null
                ? taxonomy.GetTypesByName(typeName).FirstOrDefault()
                : _taxonomyService.GetTypesFromTaxonomyByXbrlType(typeName).FirstOrDefault();

            var defaultType = NumericTypeEnum.NotSet;
            DataType dataType = DataType.NotSet;
            // Only the Numeric outcome affects the result; the Date, Enumeration and QName
            // assignments still end in NotSet.
            switch (type.BaseType)
            {
                case "System.Int64":
                case "System.UInt64":

                case "System.Integer":
                case "System.Int32":

                case "System.UInt32":
                case "System.Int16":

                case "System.UInt16":
                case "System.Byte":

                case "System.SByte":
                case "System.Decimal":

                case "System.Single":
                case "System.Double":
                    dataType = DataType.Numeric;
                    break;
                case "System.DateTime":
                    dataType = DataType.Date;
                    break;
                case "System.Boolean":
                    dataType = DataType.Enumeration;
                    break;
                case "Data.QName":
                    dataType = DataType.QName;
                    break;
            }

            // This looks only at direct SubType restrictions of the type, not at its ancestors.
            bool HasSubType(XbrlCustomType customType, string xbrliItemTypeName)
                => customType.Restrictions.Any(subType =>
                       subType.Type == XsdTypeRestrictionType.SubType && subType.Value == xbrliItemTypeName);

            if (dataType == DataType.Numeric)
            {
                // Tested in this order, and the first match wins, so a type listing both the
                // monetary and the shares subtype is Monetary.
                return HasSubType(type, "xbrli:monetaryItemType") ? NumericTypeEnum.Monetary :
                       HasSubType(type, "xbrli:sharesItemType") ? NumericTypeEnum.Shares :
                       HasSubType(type, "xbrli:pureItemType") ? NumericTypeEnum.Pure :
                       HasSubType(type, "num:perShareItemType") ? NumericTypeEnum.PerShare :
                       NumericTypeEnum.Other;
            }
            return defaultType;
        }

        /// <summary>
        /// True for the signed numeric base types and Byte; false for UInt16, UInt32, UInt64 and
        /// non-numeric types. The taxonomy and the type must exist, because the first match's
        /// BaseType is read without a check.
        /// </summary>
        public bool CanUseReversedSignageConvention(string typeName, ApplicationTaxonomy taxonomy)
        {
            var result = false;
            var baseType = taxonomy.GetTypesByName(typeName).FirstOrDefault().BaseType;
            switch (baseType)
            {
                case "System.Int64":
                case "System.Integer":
                case "System.Int32":
                case "System.Int16":
                case "System.Byte":
                case "System.SByte":
                case "System.Decimal":
                case "System.Single":
                case "System.Double":
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Same two-stage order as ValidateValue: restrictions run only after the type check added
        /// nothing and the value is not an empty DPM value.
        /// </summary>
        private void ValidateTag(string culture, IGenericDataObject data, XbrlCustomType type, string elementName, string taxonomyId, ref StringBuilder errorMessage, ref ValidationResult result, bool isDpmMode)
        {
            ValidateForType(culture, type.BaseType, data.Value, type.TypeName, elementName, taxonomyId, ref errorMessage, ref result, isDpmMode);
            if (errorMessage.Length == 0 && !(isDpmMode && string.IsNullOrEmpty(data.Value)))
            {
                ValidateRestrictions(data.Value, type, ref errorMessage, ref result);
            }
        }

        /// <summary>
        /// Enumerations skip all facet checks; instead the result is marked as needing an override
        /// with no replacement data. For other types, each restriction is checked in declaration
        /// order and every failing facet appends its own message, so several failures end up
        /// concatenated.
        /// </summary>
        private void ValidateRestrictions(string value, XbrlCustomType type, ref StringBuilder errorMessage, ref ValidationResult result)
        {
            if (type.IsEnumeration)
            {
                result.OverriddenData = null;
                result.RequiresOverride = true;
                return;
            }

            foreach (XsdTypeRestriction restriction in type.Restrictions)
            {
                switch (restriction.Type)
                {
                    case XsdTypeRestrictionType.Length:
                    case XsdTypeRestrictionType.MaxLength:
                        // Length and MaxLength are both treated as an upper bound, so a shorter
                        // value passes a Length facet. Facet values are read with int.Parse, and a
                        // non-integer facet throws FormatException.
                        int maxLength = int.Parse(restriction.Value);
                        if (maxLength > 0)
                        {
                            if (value.Length > maxLength)
                                errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateRestrictionsLengthExceedMessage, value, maxLength);
                        }
                        else
                        {
                            // A maximum of 0 or below produces no error. Instead the result asks
                            // to replace the data with a fresh object of this type and an empty
                            // value; a later facet of the same kind replaces this object.
                            result.RequiresOverride = true;
                            var normalDataObject = _manualDataAdaptorFactory().GetDataObject(null, string.Empty);
                            result.OverriddenData = normalDataObject;
                            result.OverriddenData.Type = type.TypeName;
                            result.OverriddenData.Value = string.Empty;
                        }
                        break;
                    case XsdTypeRestrictionType.MinLength:
                        // A minimum of 0 or below imposes nothing.
                        int minLength = int.Parse(restriction.Value);
                        if (minLength > 0)
                        {
                            if (value.Length < minLength)
                                errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateRestrictionsMinLengthMustHaveMessage, value, minLength);
                        }
                        break;
                    case XsdTypeRestrictionType.MaxInclusive:
                        // The bound is read as an int, so a fractional facet such as "10.5" throws
                        // FormatException. Both bound and value are parsed with the current
                        // culture's number format, not the culture passed to validation. Example:
                        // bound 100 passes "100" and "99" and rejects "101".
                        int maxInclusive = int.Parse(restriction.Value);
                        IComparable maxNumericValue = _valueParsingService.TryParseCulturedValue(maxInclusive.ToString(), type.BaseType, CultureInfo.CurrentCulture.NumberFormat);
                        IComparable numericValueMaxInclusive = _valueParsingService.TryParseCulturedValue(value, type.BaseType, CultureInfo.CurrentCulture.NumberFormat);

                        // The non-short-circuit | combines "less than" and "equal", so this fails
                        // only when the value compares greater than the bound.
                        if (!(numericValueMaxInclusive.CompareTo(maxNumericValue) < 0 | numericValueMaxInclusive.CompareTo(maxNumericValue) == 0))
                            errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateRestrictionsMaxInclusiveMessage, value, maxInclusive);
                        break;
                    case XsdTypeRestrictionType.MaxExclusive:
                        // A value equal to the bound fails: with bound 100, "99" passes and "100"
                        // is rejected.
                        int maxExclusve = int.Parse(restriction.Value);
                        IComparable maxNumValue = _valueParsingService.TryParseCulturedValue(maxExclusve.ToString(), type.BaseType, CultureInfo.CurrentCulture.NumberFormat);
                        IComparable numValue = _valueParsingService.TryParseCulturedValue(value, type.BaseType, CultureInfo.CurrentCulture.NumberFormat);
                        if (numValue.CompareTo(maxNumValue) >= 0)
                            errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateRestrictionsMaxExclusiveMessage, value, maxExclusve);
                        break;
                    case XsdTypeRestrictionType.MinInclusive:
                        // Mirror of MaxInclusive: with bound 0, "0" and "5" pass and "-1" fails.
                        int minInclusive = int.Parse(restriction.Value);
                        IComparable minNumericValue = _valueParsingService.TryParseCulturedValue(minInclusive.ToString(), type.BaseType, CultureInfo.CurrentCulture.NumberFormat);
                        IComparable numericValueMinInclusive = _valueParsingService.TryParseCulturedValue(value, type.BaseType, CultureInfo.CurrentCulture.NumberFormat);
                        if (!(numericValueMinInclusive.CompareTo(minNumericValue) > 0 | numericValueMinInclusive.CompareTo(minNumericValue) == 0))
                            errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateRestrictionsMinInclusiveMessage, value, minInclusive);
                        break;
                    case XsdTypeRestrictionType.MinExclusive:
                        // A value equal to the bound fails: with bound 0, "0" is rejected and "1"
                        // passes.
                        int minExclusive = int.Parse(restriction.Value);
                        IComparable minNumValue = _valueParsingService.TryParseCulturedValue(minExclusive.ToString(), type.BaseType, CultureInfo.CurrentCulture.NumberFormat);
                        IComparable numvalue = _valueParsingService.TryParseCulturedValue(value, type.BaseType, CultureInfo.CurrentCulture.NumberFormat);
                        if (numvalue.CompareTo(minNumValue) <= 0)
                            errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateRestrictionsMinExclusiveMessage, value, minExclusive);
                        break;
                    case XsdTypeRestrictionType.Pattern:
                        // The pattern is wrapped in ^ and $, so the whole value must match: with
                        // pattern [A-Z]{3}, "ABC" passes and "ABCD" fails. A new Regex is built on
                        // each call.
                        var regex = new Regex(@"^" + restriction.Value + @"$");
                        if (!regex.IsMatch(value))
                        {
                            // When the restriction lists examples, one chosen at random is shown
                            // alongside the pattern.
                            if (restriction.Examples.Any())
                                errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidatePatternRestrictionErrorWithExampleMessage, value, restriction.Value, restriction.Examples[Random.Next(restriction.Examples.Count)]);
                            else
                                errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidatePatternRestrictionErrorMessage, value, restriction.Value);
                        }
                        break;
                    // Whitespace facets, and any restriction type without a case here, add no
                    // check.
                    case XsdTypeRestrictionType.Whitespace:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the first type with this name, or null; an empty id searches without a taxonomy.
        /// </summary>
        private XbrlCustomType TryGetXbrlCustomType(string xbrlType, string taxonomyId)
        {
            var taxonomy = GetTaxonomy(taxonomyId);
            return GetXbrlCustomTypes(taxonomy, xbrlType).FirstOrDefault();
        }

        /// <summary>
        /// Falls back to the service lookup both when there is no taxonomy and when the taxonomy's
        /// lookup returns null.
        /// </summary>
        private IReadOnlyCollection<XbrlCustomType> GetXbrlCustomTypes(ApplicationTaxonomy taxonomy, string typeName)
        {
            return taxonomy?.GetTypesByName(typeName)
                   ?? _taxonomyService.GetTypesFromTaxonomyByXbrlType(typeName);
        }

        /// <summary>
        /// Computes value × sign × 10^(source − destination) plus RoundingAdjustment ×
        /// 10^(destination − source − significant decimals), and is used only to see whether the
        /// scaled value fits its type. Example: an Int32 value 5 with SourceScale 3 and
        /// DestinationScale 0 gives scale 1000 and a result of 5000. The scales and the display
        /// format must be non-null.
        /// </summary>
        private IComparable GetValueTakingAccountScales(IGenericDataObject dataObject, XbrlCustomType xbrlType)
        {
            var value = _valueParsingService.TryParseInvariantValue(dataObject.Value, xbrlType?.BaseType);
            IComparable retVal;
            int sign = dataObject.ReverseValueSignage ? -1 : 1;
            // checked covers only the arithmetic written inside this block; GetNumericValue guards
            // its own integer arithmetic with checked expressions.
            checked
            {
                double scale = Math.Pow(10,
                    dataObject.SourceScale.Value - dataObject.DestinationScale.Value);
                double roundingAdjustment = dataObject.RoundingAdjustment * Math.Pow(10,
                    GetRoundingAdjustmentExponent(dataObject));
                retVal = GetNumericValue(value, sign, scale, roundingAdjustment);
                // Floating overflow gives infinity or NaN rather than an exception, so those
                // results are turned into an ArithmeticException and reported like integer
                // overflow.
                if (IsInvalidDataObjectFloatValue(retVal) || IsInvalidDataObjectDoubleValue(retVal))
                    throw new ArithmeticException();
            }
            return retVal;
        }

        /// <summary>
        /// Example: DestinationScale 3, SourceScale 0 and SignificantDecimals 2 give exponent 1, so
        /// an adjustment of 1 becomes 10.
        /// </summary>
        private static long GetRoundingAdjustmentExponent(IGenericDataObject dataObject)
        {
            return dataObject.DestinationScale.Value - dataObject.SourceScale.Value - dataObject.DisplayFormat.SignificantDecimals;
        }

        /// <summary>
        /// Dispatches on the boxed runtime type of the parsed value. Scale and adjustment are
        /// converted to that type with Convert, which rounds to the nearest whole number with
        /// halves to even and throws OverflowException when out of range. For integer types a scale
        /// below 1, such as 0.001, becomes 0. Any exception is caught by
        /// ValidateValueTakingAccountScales.
        /// </summary>
        private static IComparable GetNumericValue(IComparable value, int sign, double scale, double roundingAdjustment)
        {
            switch (value)
            {
                case decimal d:
                    return sign * d * System.Convert.ToDecimal(scale) + System.Convert.ToDecimal(roundingAdjustment);
                case float f:
                    return System.Convert.ToSingle(sign * f * scale + roundingAdjustment);
                case double d:
                    return sign * d * scale + roundingAdjustment;
                case sbyte i:
                    // sbyte operands are promoted to int, so checked guards the int arithmetic and
                    // Convert.ToSByte then rejects anything outside −128 to 127: 100 × a scale of
                    // 10 gives 1000 and throws.
                    return System.Convert.ToSByte(checked(sign * i * System.Convert.ToSByte(scale) +
                                                  System.Convert.ToSByte(roundingAdjustment)));
                case Int16 i:
                    return System.Convert.ToInt16(checked(sign * i * System.Convert.ToInt16(scale) + System.Convert.ToInt16(roundingAdjustment)));
                case Int32 i:
                    return checked(sign * i * System.Convert.ToInt32(scale) + System.Convert.ToInt32(roundingAdjustment));
                case Int64 i:
                    return checked(sign * i * System.Convert.ToInt64(scale) + System.Convert.ToInt64(roundingAdjustment));
                case byte i:
                    return System.Convert.ToByte(checked(i * System.Convert.ToByte(scale) + System.Convert.ToByte(roundingAdjustment)));
                case UInt16 i:
                    return System.Convert.ToUInt16(checked(i * System.Convert.ToUInt16(scale) + System.Convert.ToUInt16(roundingAdjustment)));
                case UInt32 i:
                    // Unsigned values ignore the sign; checked makes uint overflow throw instead
                    // of wrapping.
                    return checked(i * System.Convert.ToUInt32(scale) + System.Convert.ToUInt32(roundingAdjustment));
                case UInt64 i:
                    return checked(i * System.Convert.ToUInt64(scale) + System.Convert.ToUInt64(roundingAdjustment));
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unknown numeric type: {0}", value.GetType()));
            }
        }

        /// <summary>
        /// Flags float results that overflowed to infinity or became NaN; values of other types
        /// never count as invalid here.
        /// </summary>
        private static bool IsInvalidDataObjectFloatValue(IComparable value)
        {
            return value is float floatValue
                   && (float.IsInfinity(floatValue) || float.IsNaN(floatValue));
        }

        private static bool IsInvalidDataObjectDoubleValue(IComparable value)
        {
            return value is double doubleValue
                   && (double.IsInfinity(doubleValue) || double.IsNaN(doubleValue));
        }

        /// <summary>
        /// A null display format gives an empty string, which means general formatting; otherwise
        /// the flag chooses between the display and the XBRL format.
        /// </summary>
        private string GetFormatString(IValueFormatSettings displayFormat, string xbrlType, bool isXbrlFormattedValue, ITagAnchor anchor)
        {
            if (displayFormat == null)
                return string.Empty;

            if (!isXbrlFormattedValue)
                return GetDisplayFormatString(anchor, displayFormat);
            return GetXbrlFormatString(displayFormat, xbrlType);
        }

        /// <summary>
        /// XBRL output keeps the technical QName. Display output uses the matching enumeration
        /// member's label and falls back to the raw value when no member matches.
        /// </summary>
        private string GetFormattedQNameValue(IGenericDataObject dataObject, ApplicationTaxonomy taxonomy, bool isXbrlFormattedValue, string elementName, bool isDpmMode)
        {
            if (isXbrlFormattedValue)
                return dataObject.Value;

            string label;
            if (!TryGetCorrespondingEnumLabel(GetEnumerationMembers(dataObject.Type, taxonomy, elementName, isDpmMode), dataObject.Value, out label))
                return dataObject.Value;

            return label;
        }

        /// <summary>
        /// Returns false for an empty list, or when no member's Value equals the input exactly,
        /// case included.
        /// </summary>
        private static bool TryGetCorrespondingEnumLabel(IReadOnlyCollection<EnumMember> enumMembers, string dataObjectValue, out string label)
        {
            label = string.Empty;

            if (!enumMembers.Any())
                return false;

            var correspondingMember = enumMembers.FirstOrDefault((em => em.Value == dataObjectValue));
            if (correspondingMember == null)
                return false;

            // A match whose Value is null or whitespace still succeeds but yields an empty label,
            // so the displayed text is empty rather than the raw value.
            label = (!string.IsNullOrWhiteSpace(correspondingMember.Value)) ? correspondingMember.Label : string.Empty;
            return true;
        }

        /// <summary>
        /// A blank id searches the base types by exact name; any other id asks the service for that
        /// taxonomy and takes its first type of that name. Returns null when no type matches.
        /// </summary>
        private XbrlCustomType TryGetXbrlType(string taxonomyId, string dataObjectType)
        {
            if (string.IsNullOrWhiteSpace(taxonomyId))
            {
                return _taxonomyService.GetBaseTypes().FirstOrDefault((t => t.TypeName == dataObjectType));
            }
            return _taxonomyService.GetTaxonomy(taxonomyId).GetTypesByName(dataObjectType).FirstOrDefault();
        }

        /// <summary>
        /// Members keep the order of the restrictions, and each takes its restriction's label and
        /// value.
        /// </summary>
        private static IReadOnlyList<EnumMember> GetEnumerationMembers(IEnumerable<XsdTypeRestriction> restrictions)
        {
            return restrictions.Where((r => r.Type == XsdTypeRestrictionType.Enumeration)).Select((r => new EnumMember(r.Label, r.Value))).ToList();
        }

        /// <summary>
        /// Checks only that the value parses as its base type in the given culture. Numeric ranges
        /// come from each type's TryParse, so "300" fails System.Byte. Empty DPM values are
        /// skipped, and strings, URIs and unknown base types pass without a check. Non-DPM booleans
        /// are not parsed at all; they are flagged for override instead.
        /// </summary>
        private void ValidateForType(string culture, string baseType, string value, string typeName, string elementName, string taxonomyId, ref StringBuilder errorMessage, ref ValidationResult result, bool isDpmMode)
        {
            if (isDpmMode && string.IsNullOrEmpty(value))
                return;
            // Messages name the declared type, falling back to the base type when no type name is
            // given.
            string typeToUse = string.IsNullOrWhiteSpace(typeName) ? baseType : typeName;
            var cultureInfo = CultureInfoCache.Get(culture);
            switch (baseType)
            {
                case "System.Int64":
                    long intValue;
                    if (!long.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out intValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.UInt64":
                    UInt64 uInt64Value;
                    if (!UInt64.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out uInt64Value))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.Integer":
                    int integerValue;
                    if (!int.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out integerValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.Int32":
                    int int32Value;
                    if (!int.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out int32Value))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.UInt32":
                    UInt32 uInt32Value;
                    if (!System.UInt32.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out uInt32Value))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.Int16":
                    Int16 int16Value;
                    if (!Int16.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out int16Value))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.UInt16":
                    UInt16 uInt16Value;
                    if (!UInt16.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out uInt16Value))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.Byte":
                    byte byteValue;
                    if (!Byte.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out byteValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.SByte":
                    sbyte sByteValue;
                    if (!SByte.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out sByteValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.Decimal":
                    decimal decimalValue;
                    // A value the culture rejects gets a second try with the invariant number
                    // format, so a decimal typed with invariant separators can pass under another
                    // culture.
                    if (!Decimal.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out decimalValue) &&
                        !Decimal.TryParse(value, NumericParsingStyles, CultureInfo.InvariantCulture.NumberFormat, out decimalValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                // Outside DPM, booleans are picked from a list, so the value is not parsed and the
                // result is flagged for override with no replacement data. In DPM,
                // Boolean.TryParse accepts only "true" or "false" in any letter case, so "1" or
                // "yes" fail.
                case "System.Boolean":
                    if (!isDpmMode)
                    {
                        result.RequiresOverride = true;
                        result.OverriddenData = null;
                        break;
                    }
                    bool boolValue;
                    if (!Boolean.TryParse(value, out boolValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.Single":
                    float floatValue;
                    if (!Single.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out floatValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "System.Double":
                    double doubleValue;
                    if (!Double.TryParse(value, NumericParsingStyles, cultureInfo.NumberFormat, out doubleValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                case "Data.QName":
                    // Without an element name only QName syntax is checked. With one, the value
                    // must equal a member value of that element, case included; in DPM the members
                    // include the leading null member.
                    if (string.IsNullOrEmpty(elementName))
                    {
                        QName qName;

                        if (!QName.TryParse(value, out qName))
                            errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                        
                    }
                    else if (!GetEnumerationMembers(typeName, taxonomyId, elementName, isDpmMode).Any(item => item.Value == value))
                    {
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    }
                    break;
                case "System.DateTime":
                    DateTime dateTimeValue;

                    // The invariant format is tried first, so a string that both formats accept is
                    // read the invariant way; the parsed date is used only to accept or reject.
                    if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeValue) &&
                        !DateTime.TryParse(value, cultureInfo.DateTimeFormat, DateTimeStyles.None, out dateTimeValue))
                        errorMessage.AppendFormat(Properties.Resources.ValidationServiceValidateForTypesMessage, typeToUse);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An empty id gives null, which makes type lookups fall back to the service's search by
        /// type name.
        /// </summary>
        private ApplicationTaxonomy GetTaxonomy(string taxonomyId)
        {
            if (string.IsNullOrEmpty(taxonomyId))
                return null;

            return _taxonomyService.GetTaxonomy(taxonomyId);
        }

        /// <summary>
        /// Return the parsed numeric value normalised to the source scale.
        /// </summary>
        /// <param name="taxonomyId">Id of the taxonomy</param>
        public IComparable GetTranslatedValue(IGenericDataObject data, string taxonomyId, IScale sourceScale, 
            bool useReversedSignageConvention, bool useRoundingAdjustment, bool useDestinationScale)
        {
            // Takes the actual value from GetXbrlActualValue and divides it by
            // 10^sourceScale.Value, using the sourceScale argument, not data.SourceScale. Example:
            // 1234000.0 with a source scale value of 3 gives 1234.0. Most branches of
            // GetXbrlActualValue box a double, so the division is usually floating-point. int,
            // ulong, ushort and decimal results divide in their own type, and integer division
            // truncates.
            var actualValue = GetXbrlActualValue(data, taxonomyId, useReversedSignageConvention, useRoundingAdjustment, useDestinationScale);

            // For integer results a negative scale value turns this factor into 0, and the
            // division then throws DivideByZeroException.
            double scaleFactor = Math.Pow(10, sourceScale.Value);
            // The string.Empty returned for absent inputs matches no case and yields null. Int16,
            // UInt16, byte and sbyte operands divide as int and come back as a boxed int.
            switch (actualValue)
            {
                case decimal dec:
                    return dec / System.Convert.ToDecimal(scaleFactor);
                case double dou:
                    return dou / System.Convert.ToDouble(scaleFactor);
                case float flo:
                    return flo / System.Convert.ToSingle(scaleFactor);
                case Int16 s:
                    return s / System.Convert.ToInt16(scaleFactor);
                case UInt16 s:
                    return s / System.Convert.ToUInt16(scaleFactor);
                case Int32 d:
                    return d / System.Convert.ToInt32(scaleFactor);
                case UInt32 d:
                    return d / System.Convert.ToUInt32(scaleFactor);
                case Int64 l:
                    return l / System.Convert.ToInt64(scaleFactor);
                case UInt64 u:
                    return u / System.Convert.ToUInt64(scaleFactor);
                case byte b:
                    return b / System.Convert.ToByte(scaleFactor);
                case sbyte b:
                    return b / System.Convert.ToSByte(scaleFactor);
                default:
                    return null;
            }
        }


        /// <summary>
        /// Validate the tuple based on its validation rules
        /// </summary>
        /// <returns>Validation messages, or an empty string if the tuple is valid</returns>
        public string ValidateTuple(TupleValidationType type, TaxonomyNode definition, IEnumerable<IXbrlDisplayItem> items, string taxonomyId)
        {
            StringBuilder messages = new StringBuilder();

            // The first pass reports each supplied item whose element is not part of the tuple
            // definition. The second pass counts the occurrences of each defined item against
            // MinOccurs and MaxOccurs. Example: an item with MaxOccurs 1 supplied twice gives one
            // "more than max" line.
            var itemNames = definition.TupleDefinition.Select((item => item.ItemName)).ToList();
            // Materialised once because the items are enumerated again for every definition item.
            var displayItems = items as IList<IXbrlDisplayItem> ?? items.ToList();
            foreach (var item in displayItems)
            {
                if (!itemNames.Contains(item.ElementName))
                    messages.AppendLine(String.Format(Properties.Resources.ValidationServiceTupleValidationTagsDoesNotFormThePartOfGroupDefinition, item.ElementName));
            }

            foreach (TupleItemDefinition item in definition.TupleDefinition)
            {
                // The display label in the messages comes from the first taxonomy node with the
                // item's element name, looked up in the given taxonomy on each iteration.
                TaxonomyNode taxonomyItem = _taxonomyService.GetTaxonomy(taxonomyId).TryGetFirstTaxonomyNodeByElementName(item.ItemName);

                int count = 0;
                foreach (IXbrlDisplayItem displayItem in displayItems)
                {
                    if (displayItem.ElementName == item.ItemName)
                        count++;
                }

                if ((count) > item.MaxOccurs)
                {
                    messages.AppendLine(String.Format(Properties.Resources.ValidationServiceTupleValidationTagsOccurredMoreThanMaxTimes, taxonomyItem.DisplayLabel, item.MaxOccurs));
                }

                if ((count) < item.MinOccurs)
                {
                    messages.AppendLine(String.Format(Properties.Resources.ValidationServiceTupleValidationTagsOccurredLessThanMinTimes, taxonomyItem.DisplayLabel, item.MinOccurs));
                }
            }

            // The header naming the tuple is inserted only when there are messages;
            // TupleValidationType values other than Creation and Validation get no header.
            if (messages.Length > 0)
            {
                switch (type)
                {
                    case TupleValidationType.Creation:
                        messages.Insert(0, String.Format(Properties.Resources.ValidationServiceTupleValidationCreationTypeErrorMessage, definition.DisplayLabel));
                        break;
                    case TupleValidationType.Validation:
                        messages.Insert(0, String.Format(Properties.Resources.ValidationServiceTupleValidationValidationTypeErrorMessage, definition.DisplayLabel));
                        break;
                }
            }


            if (messages.Length > 0)
                return messages.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Returns a formatted string based on data anchor.
        /// </summary>
        /// <param name="document"> Rat document.</param>
        /// <param name="targetAnchor">Data anchor.</param>
        /// <param name="culture">Culture in which to format.</param>
        /// <returns>Formatted value</returns>
        public string GetDisplayableValue(IRatDocument document, ITagAnchor targetAnchor, string culture, bool overrideUseBracketsForNegative = false, bool overrideDashesForZeros = false, Scale overridableDestinationScaleForDisplay = null)
        {
            string result = string.Empty;
            // Any exception is swallowed and leaves the result empty, because result is assigned
            // only when a branch completes. A null anchor, null data or an empty value also gives
            // an empty string.
            try
            {
                if (targetAnchor != null)
                {
                    IGenericDataObject data = targetAnchor.Data;
                    if (data != null && !string.IsNullOrEmpty( data.Value))
                    {
                        IXbrlTag tag = null;
                        DataType dataType = DataType.NotSet;
                        // The data type comes from the anchor's first tag, found in the document's
                        // tag collection. When there are no tags, or the tag reports NotSet, it is
                        // derived from the data's type name without a taxonomy.
                        if (targetAnchor.Tags.Any())
                        {
                            tag = document.XbrlTags.Find(targetAnchor.Tags.First());
                            dataType = tag.DataType;
                        }
                      
                        if (dataType == DataType.NotSet)
                            dataType = GetTagDataType(targetAnchor.Data.Type);

                        switch (dataType)
                        {
                            case DataType.Date:
                                result = StringHelper.InvariantToShortDateString(data.Value, culture); 
                                break;
                            case DataType.Numeric:

                                // An override scale, when given, replaces the data's destination
                                // scale for display only.
                                var targetScale = overridableDestinationScaleForDisplay ?? data.DestinationScale;

                                // Full-unit value with the rounding adjustment applied and no
                                // reversed signage convention. With no tag the taxonomy id is
                                // null, so the type is searched among the base types.
                                var numericValue = Convert.ToDecimal(GetXbrlActualValue(data, tag?.TaxonomyId, false, true, false));

                                // Rounds to SignificantDecimals places at the target scale, with
                                // midpoints away from zero, then returns to full units. Example:
                                // 1234567 with target scale 3 and 1 significant decimal: 1234.567
                                // × 10 = 12345.67, rounded to 12346, ÷ 10 = 1234.6, × 1000 =
                                // 1234600.
                                var targetValue = Convert.ToDecimal(Math.Round(numericValue / Convert.ToDecimal(Math.Pow(10, targetScale.Value)) * Convert.ToDecimal(Math.Pow(10, data.DisplayFormat.SignificantDecimals)), 0, MidpointRounding.AwayFromZero)) / Convert.ToDecimal(Math.Pow(10, data.DisplayFormat.SignificantDecimals)) * Convert.ToDecimal(Math.Pow(10, targetScale.Value));
                                
                                // Decimal places to show: 0 when the scale exceeds the significant
                                // decimals, |scale| + decimals for a negative scale, otherwise
                                // decimals − scale. Examples: scale 3 with 1 decimal gives 0;
                                // scale −2 with 1 decimal gives 3; scale 1 with 2 decimals gives
                                // 1.
                                int significantDecimalPlaces;
                                if (targetScale.Value > data.DisplayFormat.SignificantDecimals) 
                                { 
                                    significantDecimalPlaces = 0; 
                                }
                                else if (targetScale.Value < 0) 
                                { 
                                    significantDecimalPlaces = Convert.ToInt32(Math.Abs(targetScale.Value) + data.DisplayFormat.SignificantDecimals); 
                                } 
                                else 
                                 { 
                                    significantDecimalPlaces = (int)data.DisplayFormat.SignificantDecimals - targetScale.Value; 
                                } 
                                
                                // Hundredths shows the value times 100 with two fewer decimal
                                // places; a count that drops to 0 or below adds no decimal part to
                                // the format.
                                if (targetScale.Equals(Scale.Hundredths))
                                {
                                    targetValue = targetValue * 100;
                                    significantDecimalPlaces = significantDecimalPlaces - 2;
                                }

                                // Built on the "##,0" pattern with the caller's bracket and dash
                                // overrides, and formatted in the requested culture. In a culture
                                // with comma group separators, the example above shows as
                                // 1,234,600.
                                result = targetValue.ToString(GetNumericDisplayFormatString(targetAnchor, significantDecimalPlaces, "##,0", overrideUseBracketsForNegative, overrideDashesForZeros), Common.CultureInfoCache.Get(culture));

                                // ReSharper disable once RedundantJumpStatement
                                break;
                            default:
                                result = data.Value;
                                break;
                            
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        

        /// <summary>
        /// Without a transformation rule there is no format string. Dates use the rule's format as
        /// it is, numerics get the three-section positive;negative;zero format, and other data
        /// types get none.
        /// </summary>
        private string GetDisplayFormatString(ITagAnchor anchor, IValueFormatSettings displayFormat)
        {
            if (displayFormat.TransformationRule == null)
                return string.Empty;


            switch (displayFormat.TransformationRule.DataType)
            {
                case DataType.Date:
                    return displayFormat.TransformationRule.FormatString;
                case DataType.Numeric:
                    return GetNumericDisplayFormatString(anchor, (int)displayFormat.SignificantDecimals, displayFormat.TransformationRule.FormatString);
            }
            
            return string.Empty;
        }
        
        
        /// <summary>
        /// Dates use the rule's own format only for new-style rules, and otherwise the default for
        /// the XBRL item type. Numerics repeat one pattern three times. With no rule, or another
        /// data type, a date item type still gets its default date format.
        /// </summary>
        private static string GetXbrlFormatString(IValueFormatSettings format, string xbrlType)
        {
            var retVal = string.Empty;
            switch (format.TransformationRule?.DataType)
            {
                case DataType.Date:
                   retVal = format.TransformationRule.IsNewFormatRule 
                        ? format.TransformationRule.FormatString 
                        : XbrliItemTypeNames.GetDateDefaultFormat(xbrlType);
                   break;
                case DataType.Numeric:
                    retVal = GetNumericXbrlFormatString(format);
                    break;
                default:
                    retVal = XbrliItemTypeNames.IsDateType(xbrlType) ? XbrliItemTypeNames.GetDateDefaultFormat(xbrlType) : string.Empty;
                    break;
            }
            return retVal;
        }


        /// <summary>
        /// Assembles a .NET custom format with positive, negative and zero sections. Example: 2
        /// decimals, rule "#,##0", brackets on: "#,##0.00;(#,##0.00);0.00". Because a negative
        /// section is present, .NET adds no minus sign of its own, so the negative part supplies
        /// "-" or brackets explicitly.
        /// </summary>
        private string GetNumericDisplayFormatString(ITagAnchor anchor, int significantDecimals, string transformationRuleFormatString, bool overrideUseBracketsForNegative = false, bool overrideDashesForZeros = false)
        {
            return GetPositiveValuesPart(significantDecimals, transformationRuleFormatString) +
                   GetNegativeValuesPart(significantDecimals, transformationRuleFormatString, overrideUseBracketsForNegative) +
                   GetZeroValuePart(significantDecimals, overrideDashesForZeros,anchor);
        }

        private static string GetPositiveValuesPart(int significantDecimals, string transformationRuleFormatString)
        {
            return transformationRuleFormatString + GetSignificantDecimalsFormatString(significantDecimals);
        }

        private string GetNegativeValuesPart(int significantDecimals, string transformationRuleFormatString, bool overrideUseBracketsForNegative)
        {
            return ";" + (IsUseBracketsForNegative(overrideUseBracketsForNegative) ? "(" : "-") +
                   transformationRuleFormatString + GetSignificantDecimalsFormatString(significantDecimals) +
                   (IsUseBracketsForNegative(overrideUseBracketsForNegative) ? ")" : string.Empty);
        }
        
        /// <summary>
        /// Brackets are used when the setting asks for them and the caller has not overridden it;
        /// otherwise negatives get a leading minus.
        /// </summary>
        private bool IsUseBracketsForNegative(bool overrideUseBracketsForNegative)
        {
            return _nonPositiveValuesDisplayingSettings.DisplayNegativeNumericItems && !overrideUseBracketsForNegative;
        }

        /// <summary>
        /// Outside a table, or with no anchor, the configured substitute text replaces zero only
        /// when the anchor's raw value is exactly "0". Inside a table the zero section becomes a
        /// figure dash (U+2012) when the setting is on and not overridden. In every other case zero
        /// is printed with the usual decimals.
        /// </summary>
        private string GetZeroValuePart(int significantDecimals, bool overrideDashesForZeros, ITagAnchor tagAnchor)
        {
            if (tagAnchor == null || !tagAnchor.IsInsideTable)
            {
                return IsUseSubOutsideTables(tagAnchor, overrideDashesForZeros) 
                    ? ";" + _nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItemsOutsideTablesAs 
                    : GetZeroFormatString(significantDecimals);
            }

            return IsUseDashForZero(overrideDashesForZeros) ? ";\u2012" : GetZeroFormatString(significantDecimals);
        }

        private bool IsUseDashForZero(bool overrideDashesForZeros)
        {
            return _nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItems && !overrideDashesForZeros;
        }

        /// <summary>
        /// A null anchor, or a stored value such as "0.00", never uses the substitute, because only
        /// the exact string "0" matches.
        /// </summary>
        private bool IsUseSubOutsideTables(ITagAnchor anchor, bool overrideDashesForZeros)
        {
            return !string.IsNullOrWhiteSpace(_nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItemsOutsideTablesAs) 
                                                 && anchor?.Data.Value == "0" 
                                                 && !overrideDashesForZeros;
        }

        /// <summary>
        /// Example: 2 decimals give ";0.00".
        /// </summary>
        private static string GetZeroFormatString(int significantDecimals)
        {
            return ";0" + GetSignificantDecimalsFormatString(significantDecimals);
        }

        /// <summary>
        /// All three sections are identical, so negative numbers come out without a minus sign, in
        /// line with the absolute value taken for XBRL output in GetFormattedValue. With no rule
        /// the result is an empty string.
        /// </summary>
        private static string GetNumericXbrlFormatString(IValueFormatSettings valueFormat)
        {
            return valueFormat.TransformationRule != null
                ? string.Join(";", Enumerable.Repeat(valueFormat.TransformationRule.FormatString +
                                                     GetSignificantDecimalsFormatString((int)valueFormat.SignificantDecimals),
                      3))
                : string.Empty;
        }

        /// <summary>
        /// Example: 3 gives ".000"; 0 or a negative count gives no decimal part.
        /// </summary>
        private static string GetSignificantDecimalsFormatString(int significantDecimalsCount)
        {
            if (significantDecimalsCount <= 0)
                return string.Empty;

            return "." + string.Join("", Enumerable.Repeat("0", significantDecimalsCount));
        }

        /// <summary>
        /// Maps user input to a member's technical value. It tries, in order, a value match and a
        /// label match (both ignoring case), then a zero-based index into the member list, where
        /// index 0 is the null member in DPM mode. Input that matches nothing is returned
        /// unchanged. Example: with member values A and B, input "1" gives B unless "1" already
        /// matched a value or label.
        /// </summary>
        public string GetQnameTechnicalValueIfPresent(string typeName, string elementName, string taxonomyId, bool isDPMDocument, string valueToLookFor)
        {
            var enumerationMembers = GetEnumerationMembers(typeName, taxonomyId, elementName, isDPMDocument);

            var found = enumerationMembers.FirstOrDefault(m => string.Equals(m.Value, valueToLookFor, StringComparison.InvariantCultureIgnoreCase));
            if (found != null)
                return found.Value;

            found = enumerationMembers.FirstOrDefault(m => string.Equals(m.Label, valueToLookFor, StringComparison.InvariantCultureIgnoreCase));
            if (found != null)
                return found.Value;
            
            int index;
            if (Int32.TryParse(valueToLookFor, out index))
            {
                if (0 <= index && index < enumerationMembers.Count)
                    return enumerationMembers[index].Value;
            }

            return valueToLookFor;
        }

  

        /// <summary>
        /// Upper, lower and title casing use the current culture. The input is lowercased before
        /// ToTitleCase because that method leaves all-uppercase words as they are. Any other case
        /// type returns the input unchanged.
        /// </summary>
        private static string FormatStringByCaseType(string input, CaseType caseType)
        {
                    switch (caseType)
                    {
                        case CaseType.UpperCase:
                            return input.ToUpper();
                        case CaseType.LowerCase:
                            return input.ToLower();
                        case CaseType.CapitaliseEachWord:
                            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input.ToLower());
                        case CaseType.SentenceCase:
                            return ToSentenceCase(input);
                        default:
                            return input;
            }
        }

        /// <summary>
        /// Null or whitespace input is returned as it is. After lowercasing, the regex uppercases
        /// each lowercase letter that follows ".", "?" or "!" and whitespace, so "hello. world"
        /// becomes "hello. World" at that step.
        /// </summary>
        private static string ToSentenceCase(string input)
        {
            return string.IsNullOrWhiteSpace(input)
                ? input
                : Regex.Replace(input.ToLower().CapitalizeFirstChar(), @"[.?!]\s+\p{Ll}",
                    m => m.Value.ToUpper());
        }
    }
}
