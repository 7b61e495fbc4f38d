/*
 * Keeps registries of data adaptors, supported languages and connection providers, and answers
 * queries about them for a given document. RegisterAdaptor stores each adaptor with a scope. When
 * the adaptor names a connection provider type, it also builds that provider through the injected
 * factory and keeps it once. Adaptor queries filter by the document's DPM flag, which selects the
 * allowed scopes, and by licensing, which uses a per-type cache of whether an adaptor type carries
 * LicensedAdaptorAttribute. The class also converts date and numeric values between a culture's
 * format and the invariant culture, and builds value format settings that pick an XBRL
 * transformation rule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Common;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Interfaces;
using TaxonomyData;
using DataAdaptors.Common.Contracts;

namespace Services
{
    internal sealed class DataService : IDataService
    {
        /// <summary>
        /// Kept in registration order, so when two adaptors share a type name the lookups pick the
        /// first one registered.
        /// </summary>
        private readonly ICollection<DataAdaptorRegistrationInfo> _registeredDataAdaptors = new List<DataAdaptorRegistrationInfo>();
        /// <summary>
        /// Entries are appended as given, without any duplicate or null check.
        /// </summary>
        private readonly List<string> _registeredSupportedLanguages = new List<string>();
        /// <summary>
        /// Filled only by RegisterAdaptor; providers are looked up here by type name, connection
        /// type or supported connection types.
        /// </summary>
        private readonly List<IConnectionProvider> _registeredConnectionProviders = new List<IConnectionProvider>();
        private readonly IValidationService _validationService;
        private readonly ILicensingService _licenseService;
        private readonly Func<Type, IConnectionProvider> _connectionProviderFactory;
        private readonly IValueFormatSettingsFactory _valueFormatSettingsFactory;
        /// <summary>
        /// Maps an adaptor type to whether it carries LicensedAdaptorAttribute, so the reflection
        /// lookup runs once per type.
        /// </summary>
        private readonly IDictionary<Type, bool> _isLicensedAdaptorCache = new Dictionary<Type, bool>();

        /// <summary>
        /// All four dependencies are required; Ensure throws if any is null.
        /// </summary>
        public DataService(IValidationService validationService, ILicensingService licenseService, Func<Type, IConnectionProvider> connectionProviderFactory, IValueFormatSettingsFactory valueFormatSettingsFactory)
        {
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(licenseService, "licenseService").IsNotNull();
            Ensure.That(connectionProviderFactory, "connectionProviderFactory").IsNotNull();
            Ensure.That(valueFormatSettingsFactory, "valueFormatSettingsFactory").IsNotNull();

            _validationService = validationService;
            _licenseService = licenseService;
            _connectionProviderFactory = connectionProviderFactory;
            _valueFormatSettingsFactory = valueFormatSettingsFactory;
        }

        public void ConfigureService(XElement configurationElement)
        {
        }

        public void RegisterLanguage(string langObj)
        {
            _registeredSupportedLanguages.Add(langObj);
        }

        /// <summary>
        /// The default scope BothFormats makes the adaptor visible to both DPM and non-DPM
        /// documents.
        /// </summary>
        public void RegisterAdaptor(IDataAdaptor adaptorObj, DataAdaptorScope dataAdaptorScope = DataAdaptorScope.BothFormats)
        {
            // Register data adaptor
            _registeredDataAdaptors.Add(new DataAdaptorRegistrationInfo(adaptorObj, dataAdaptorScope));

            // Cache connection provider for adaptor
            DataAdaptorInfo dataAdaptorInfo = adaptorObj.GetInfo();

            // An adaptor without a provider type stays registered but contributes no connection
            // provider.
            if (string.IsNullOrEmpty(dataAdaptorInfo.ConnectionProviderType))
            {
                return;
            }

            // The same string is later compared with providers' AssemblyQualifiedName, so it is
            // expected to be an assembly-qualified name that Type.GetType can resolve.
            Type connnectionProviderType = Type.GetType(dataAdaptorInfo.ConnectionProviderType);
            IConnectionProvider connectionProvider = _connectionProviderFactory(connnectionProviderType);

            // Contains uses the provider's equality, so a factory that returns the same instance
            // for a type leaves a single entry.
            if (!_registeredConnectionProviders.Contains(connectionProvider))
            {
                _registeredConnectionProviders.Add(connectionProvider);
            }
        }

        public DataAdaptorInfo GetAdaptorDetails(string dataAdaptorType)
        {
            // Licensing is ignored here, so details of an adaptor the user may not access can
            // still be read.
            return GetAdaptorInternal(dataAdaptorType, true)?.GetInfo();
        }

        public IDataAdaptor GetAdaptor(string dataAdaptorType)
        {
            // Returns null when no adaptor with that full type name is registered or when the
            // license check fails.
            return GetAdaptorInternal(dataAdaptorType, false);
        }

        public IReadOnlyCollection<IDataAdaptor> GetAvailableRefreshReportVariablesAdaptors(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            // Only adaptors that are allowed for the document's scope, implement the refresh
            // interface and pass the license check are returned.
            return GetAllowedAdaptors(document).Where(a => a is IRefreshReportVariablesDataAdaptor && VerifyLicense(a)).ToReadOnly();
        }

        public IEnumerable<string> GetSupportedLanguages()
        {
            // Returns the live list, so callers see languages registered later.
            return _registeredSupportedLanguages;
        }

        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string dataAdaptorType)
        {
            // Yields null when GetAdaptor finds no usable adaptor; otherwise the adaptor is asked
            // with the given object and an empty string.
            return GetAdaptor(dataAdaptorType)?.GetDataObject(dataObject, string.Empty);
        }

        public IGenericDataObject GetDataObject(string dataAdaptorType, IGenericDataObject copyObj)
        {
            // Passing null asks the adaptor for a new object, which is then filled from copyObj.
            IGenericDataObject dataObj = GetDataObject(null, dataAdaptorType);

            dataObj.CopyDataFrom(copyObj);

            return dataObj;
        }

        public IGenericDataObject GetDataObject(string dataAdaptorType, IGenericDataObject copyObj, IEnumerable<IGenericDataConnection> connections)
        {
            IGenericDataObject dataObj = GetDataObject(dataAdaptorType, copyObj);

            // The adaptor's SetDefaultConnection result is returned, not necessarily dataObj
            // itself.
            return GetAdaptor(dataAdaptorType).SetDefaultConnection(dataObj, connections);
        }

        public IValueFormatSettings GetValueFormatSettings(DataType dataTypeEnum, IReadOnlyCollection<XbrlTransformationRule> transformationRules, string value, string documentCulture)
        {
            // By default set significant decimals
            return GetValueFormatSettings(dataTypeEnum, transformationRules, value, documentCulture, true);
        }

        public IValueFormatSettings GetValueFormatSettings(DataType dataTypeEnum, IReadOnlyCollection<XbrlTransformationRule> transformationRules,
            string value, string documentCulture, bool setSignificantDecimals, bool isShortDateFormat = false)
        {
            // A new settings object is created on each call.
            IValueFormatSettings result = _valueFormatSettingsFactory.Create();

            // Constructing CultureInfo throws CultureNotFoundException for an unknown culture
            // name.
            CultureInfo localeCultureInfo = new CultureInfo(documentCulture);

            // Data types other than Date and Numeric leave TransformationRule unset.
            switch (dataTypeEnum)
            {
                case DataType.Date:
                    if (isShortDateFormat)
                    {
                        // A short format prefers a Date rule whose name contains "short" in any
                        // case.
                        result.TransformationRule = transformationRules.FirstOrDefault(trule => trule.DataType == dataTypeEnum && trule.Name.ContainsOrdinalIgnoreCase("short"));
                    }

                    // Falls back to the first Date rule either when no short rule was found or
                    // when the short format was not requested; First throws if there is no Date
                    // rule at all.
                    if (result.TransformationRule == null)
                    {
                        result.TransformationRule = transformationRules.First(trule => trule.DataType == dataTypeEnum);
                    }

                    break;

                case DataType.Numeric:
                    // The rule must match the document culture's decimal separator, e.g. a culture
                    // using "," selects the Date-free Numeric rule with "," as separator; First
                    // throws if none matches.
                    result.TransformationRule = transformationRules.First(trule => trule.DataType == dataTypeEnum && trule.DecimalSeparator == localeCultureInfo.NumberFormat.NumberDecimalSeparator);
                    // For example, "12.345" gives 3 significant decimals, or 0 when
                    // setSignificantDecimals is false.
                    result.SignificantDecimals = setSignificantDecimals ? GetSignificantDecimals(value) : 0;
                    break;
            }

            // Tracking starts only after the rule and decimals above have been assigned.
            result.StartChangeTracking();
            return result;
        }

        public IConnectionProvider GetConnectionProvider(string connectionProviderType)
        {
            // An exact assembly-qualified type name match wins; otherwise the first provider
            // listing the name among its supported connection types is returned, or null.
            return _registeredConnectionProviders.FirstOrDefault(cp => cp.GetType().AssemblyQualifiedName == connectionProviderType) ??
                _registeredConnectionProviders.FirstOrDefault(cp => cp.GetInfo().GetSupportedConnectionTypes().Contains(connectionProviderType));
        }

        public IConnectionProvider GetConnectionProvider(IGenericDataConnection connection)
        {
            // Matches the provider's ConnectionTypeName against the connection's type; null when
            // none matches.
            return _registeredConnectionProviders.FirstOrDefault(cp => cp.ConnectionTypeName == connection.ConnectionType);
        }

        public string GetInvariantCultureValue(string culture, string dataObjectType, string valueToConvert)
        {
            // The validation service maps the object type to a DataType, which selects the
            // conversion below.
            DataType type = _validationService.GetTagDataType(dataObjectType);

            return GetInvariantCultureValue(culture, type, valueToConvert);
        }

        public string GetFormatCultureBasedValue(string culture, string dataObjectType, string valueToConvert)
        {
            DataType type = _validationService.GetTagDataType(dataObjectType);

            return GetFormatCultureBasedValue(culture, type, valueToConvert);
        }

        public string GetInvariantCultureValue(string culture, XbrlCustomType xbrlType, string valueToConvert)
        {
            DataType type = _validationService.GetTagDataType(xbrlType);

            return GetInvariantCultureValue(culture, type, valueToConvert);
        }

        public string GetFormatCultureBasedValue(string culture, XbrlCustomType xbrlType, string valueToConvert)
        {
            DataType type = _validationService.GetTagDataType(xbrlType);

            return GetFormatCultureBasedValue(culture, type, valueToConvert);
        }

        public IReadOnlyCollection<ConnectionProviderInfo> GetAvailableConnectionProviderInfos(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            // Collects the distinct provider type names of adaptors available to this document,
            // i.e. in scope and licensed.
            IReadOnlyCollection<string> connProviders = GetAvailableAdaptors(document)
                .Where(da => !String.IsNullOrEmpty(da.ConnectionProviderType))
                .Select(da => da.ConnectionProviderType)
                .Distinct().ToReadOnly();

            // Results follow provider registration order, not adaptor display order.
            return _registeredConnectionProviders.Where(cp => connProviders.Contains(cp.GetType().AssemblyQualifiedName)).Select(cp => cp.GetInfo()).ToReadOnly();
        }

        public IEnumerable<IConnectionProvider> GetAvailableConnectionProviders(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            // Each info's TypeName is resolved again through GetConnectionProvider, which first
            // tries an exact type-name match.
            return GetAvailableConnectionProviderInfos(document).Select(cpi => GetConnectionProvider(cpi.TypeName));
        }

        public IEnumerable<DataAdaptorInfo> GetAvailableAdaptors(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            // Adaptors are filtered by scope and license, then sorted by DisplayOrder.
            return GetAllowedAdaptors(document).Where(VerifyLicense).Select(da => da.GetInfo()).OrderBy(info => info.DisplayOrder).ToReadOnly();
        }

        public bool CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            Ensure.That(document, "document").IsNotNull();
            Ensure.That(connection, "connection").IsNotNull();

            // For DPM documents, a table that refers to the connection already makes it in use.
            if (IsConnectionUsedInVariableRowTables(document, connection))
            {
                return false;
            }

            // Single throws unless exactly one registered provider supports the connection's type.
            IConnectionProvider provider = _registeredConnectionProviders.Single(cp => cp.GetInfo().GetSupportedConnectionTypes().Contains(connection.ConnectionType));

            // Every available adaptor of that provider must report the connection unused; with no
            // such adaptors, All yields true.
            return GetAvailableAdaptors(document).Where(dai => dai.ConnectionProviderType == provider.GetType().AssemblyQualifiedName).Select(dai => GetAdaptor(dai.TypeName))
                .All(da => da.CheckConnectionNotInUse(document, connection));
        }

        public IEnumerable<IGenericDataConnection> GetAvailableConnections(IRatDocument document, string connectionTypeName)
        {
            // A null document yields an empty sequence here, while other document methods throw.
            if (document == null)
            {
                return Enumerable.Empty<IGenericDataConnection>();
            }

            // Single throws unless exactly one registered provider has this TypeName.
            ConnectionProviderInfo connProvider = _registeredConnectionProviders.Select(provider => provider.GetInfo()).Single(info => info.TypeName == connectionTypeName);
            List<string> supportedConnectionTypes = connProvider.GetSupportedConnectionTypes();

            return document.Connections.Items.Where(conn => supportedConnectionTypes.Contains(conn.ConnectionType)).ToReadOnly();
        }

        public List<string> GetDataObjectIdsUsingThisConnection(IRatDocument document, string connectionId)
        {
            // Anchors without Data, or without a "ConnectionId" setting, are skipped; ids are
            // compared with ordinal string equality.
            return document.TagAnchors.Items.Where(an => an.Data != null && an.Data.Configuration.ContainsKey("ConnectionId") && an.Data.Configuration["ConnectionId"] == connectionId)
                .Select(anc => anc.Id).ToList();
        }

        private IDataAdaptor GetAdaptorInternal(string dataAdaptorType, bool ignoreLicensing)
        {
            // Matches on FullName, not the assembly-qualified name used for providers.
            IDataAdaptor adaptor = _registeredDataAdaptors.Select(dari => dari.DataAdaptor).FirstOrDefault(da => da.GetType().FullName == dataAdaptorType);
            if (adaptor == null)
            {
                return null;
            }

            if (ignoreLicensing || VerifyLicense(adaptor))
            {
                return adaptor;
            }
            return null;
        }

        private bool VerifyLicense(IDataAdaptor adaptorObj)
        {
            // Adaptor types without the attribute always pass; types with it need the licensing
            // service's approval.
            return !IsLicensedAdaptor(adaptorObj.GetType()) || _licenseService.CheckAccess(adaptorObj.GetType());
        }

        private bool IsLicensedAdaptor(Type adaptorType)
        {
            // The first call for a type fills the cache, and later calls reuse the stored value.
            if (!_isLicensedAdaptorCache.TryGetValue(adaptorType, out bool result))
            {
                result = Attribute.GetCustomAttribute(adaptorType, typeof(LicensedAdaptorAttribute)) != null;
                _isLicensedAdaptorCache.Add(adaptorType, result);
            }
            return result;
        }

        private static uint GetSignificantDecimals(string value)
        {
            // The invariant separator is ".", so the count is the number of characters after the
            // first ".", e.g. "1.250" gives 3 and "100" gives 0.
            int indexOfSeparator = value.IndexOf(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
            if (indexOfSeparator > -1)
            {
                string fractionalPart = value.Substring(indexOfSeparator + 1);
                return Convert.ToUInt32(fractionalPart.Length);
            }
            return 0;
        }

        private static string GetInvariantCultureValue(string culture, DataType type, string valueToConvert)
        {
            // Parsing uses the given culture, and the output uses the invariant culture.
            CultureInfo info = new CultureInfo(culture);
            switch (type)
            {
                case DataType.Date:
                    DateTime date;
                    if (DateTime.TryParse(valueToConvert, info.DateTimeFormat, DateTimeStyles.None, out date))
                    {
                        // The invariant culture's general pattern includes the time part.
                        return date.ToString(CultureInfo.InvariantCulture);
                    }

                    break;

                case DataType.Numeric:
                    decimal dec;
                    // NumberStyles.Number accepts group separators, so in a culture that groups
                    // with "." and uses "," for decimals, "1.234,5" becomes "1234.5".
                    if (decimal.TryParse(valueToConvert, NumberStyles.Number, info.NumberFormat, out dec))
                    {
                        return dec.ToString(CultureInfo.InvariantCulture);
                    }

                    break;

                // Types other than Date and Numeric pass through unchanged.
                default:
                    return valueToConvert;
            }

            // Unparseable dates or numbers become an empty string rather than the original value.
            return string.Empty;
        }

        private static string GetFormatCultureBasedValue(string culture, DataType type, string valueToConvert)
        {
            // Blank input returns before the culture is built, so an invalid culture name is not
            // reached in that case.
            if (string.IsNullOrWhiteSpace(valueToConvert))
            {
                return string.Empty;
            }

            CultureInfo info = new CultureInfo(culture);

            switch (type)
            {
                case DataType.Date:
                    DateTime date;
                    // Input is read in invariant form and written in the culture's short date
                    // pattern, which drops the time.
                    if (DateTime.TryParse(valueToConvert, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.None, out date))
                    {
                        return date.ToString(info.DateTimeFormat.ShortDatePattern, info.DateTimeFormat);
                    }

                    break;

                case DataType.Numeric:
                    // StringHelper does the numeric conversion; its output is returned as is.
                    if (StringHelper.InvariantToDecimalString(valueToConvert, culture, out string decimalString))
                    {
                        return decimalString;
                    }

                    break;

                default:
                    return valueToConvert;
            }

            return string.Empty;
        }

        private static bool IsConnectionUsedInVariableRowTables(IRatDocument document, IGenericDataConnection connection)
        {
            // Only DPM documents are checked for table associations.
            return document.IsDPMDocument && IsAnyTableAssociatedWithConnection(document, connection);
        }

        private static bool IsAnyTableAssociatedWithConnection(ITablesContainer document, IGenericDataConnection connection)
        {
            // Table references point to a connection by comparing ConnectionId with the
            // connection's UniqueId.
            return document.TableReferences.GetAllTableReferences().Any(reference => reference.ConnectionId == connection.UniqueId);
        }

        private IEnumerable<IDataAdaptor> GetAllowedAdaptors(IRatDocument document)
        {
            // A null document allows no adaptors.
            if (document == null)
            {
                return Enumerable.Empty<IDataAdaptor>();
            }
            IEnumerable<DataAdaptorScope> allowedScopes = GetAllowedScopes(document);
            return _registeredDataAdaptors.Where(dari => allowedScopes.Contains(dari.Scope)).Select(dari => dari.DataAdaptor);
        }

        private static IEnumerable<DataAdaptorScope> GetAllowedScopes(IRatDocument document)
        {
            // DPM documents get FixedFormat and BothFormats adaptors, other documents FreeFormat and
            // BothFormats.
            return !document.IsDPMDocument ?
                new[] { DataAdaptorScope.FreeFormat, DataAdaptorScope.BothFormats } :
                new[] { DataAdaptorScope.FixedFormat, DataAdaptorScope.BothFormats };
        }
    }
}
