/*
 * Central gateway for data adaptors and connection providers. Adaptors are registered with a
 * DataAdaptorScope and looked up by type string to build or copy generic data objects, report
 * their details, and list the ones a document may use. It also converts values between
 * culture-based and invariant forms, builds value format settings, and reports which data objects
 * use a connection.
 */
namespace Services.Contracts.Data
{
    using DataAdaptors.Common.Contracts;
    using global::Data;
    using global::Data.Enums;
    using global::Data.Interfaces;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using TaxonomyData;

    /// <summary>
    /// States which document formats a registered adaptor applies to; RegisterAdaptor uses
    /// BothFormats when no scope is passed.
    /// </summary>
    public enum DataAdaptorScope
    {
        FreeFormat,
        FixedFormat,
        BothFormats
    }

    public interface IDataService
    {
        void ConfigureService (XElement configurationElement);

        /// <summary>
        /// This overload and the next differ only in parameter order, so swapped arguments still
        /// compile and silently call the other overload.
        /// </summary>
        IGenericDataObject GetDataObject (IGenericDataObject dataObject, string dataAdaptor);

        IGenericDataObject GetDataObject(string dataAdaptor, IGenericDataObject copyObject);

        /// <summary>
        /// This variant also receives the connections that are available for the new data object.
        /// </summary>
        IGenericDataObject GetDataObject(string dataAdaptorType, IGenericDataObject copyObj, IEnumerable<IGenericDataConnection> connections);

        DataAdaptorInfo GetAdaptorDetails(string dataAdaptorType);

        IDataAdaptor GetAdaptor(string dataAdaptorType);

        IValueFormatSettings GetValueFormatSettings(DataType dataTypeEnum, IReadOnlyCollection<XbrlTransformationRule> transformationRules, string value, string documentCulture);

        /// <summary>
        /// Adds setSignificantDecimals to the shorter overload above; isShortDateFormat is optional
        /// and defaults to false.
        /// </summary>
        IValueFormatSettings GetValueFormatSettings(DataType dataTypeEnum, IReadOnlyCollection<XbrlTransformationRule> transformationRules, string value, string documentCulture, bool setSignificantDecimals, bool isShortDateFormat = false);
        void RegisterAdaptor(IDataAdaptor adaptorObj, DataAdaptorScope dataAdaptorScope = DataAdaptorScope.BothFormats);

        /// <summary>
        /// Languages are registered as plain strings and read back as strings through
        /// GetSupportedLanguages.
        /// </summary>
        void RegisterLanguage(string langObj);

        IEnumerable<DataAdaptorInfo> GetAvailableAdaptors(IRatDocument document);

        /// <summary>
        /// Unlike GetAvailableAdaptors, returns the adaptor instances themselves as a read-only
        /// collection, not DataAdaptorInfo descriptors.
        /// </summary>
        IReadOnlyCollection<IDataAdaptor> GetAvailableRefreshReportVariablesAdaptors (IRatDocument document);

        IEnumerable<string> GetSupportedLanguages();
        IReadOnlyCollection<ConnectionProviderInfo> GetAvailableConnectionProviderInfos(IRatDocument document);
        IEnumerable<IConnectionProvider> GetAvailableConnectionProviders(IRatDocument document);
        /// <summary>
        /// A provider can be looked up either by type string or from an existing connection.
        /// </summary>
        IConnectionProvider GetConnectionProvider(string connectionProviderType);
        IConnectionProvider GetConnectionProvider(IGenericDataConnection connection);

        /// <summary>
        /// Each conversion has two overloads that name the value's type either as a data object
        /// type string or as an XbrlCustomType.
        /// </summary>
        string GetInvariantCultureValue(string culture, string dataObjectType, string valueToConvert);

        string GetInvariantCultureValue(string culture, XbrlCustomType xbrlType, string valueToConvert);

        string GetFormatCultureBasedValue(string culture, string dataObjectType, string valueToConvert);

        string GetFormatCultureBasedValue(string culture, XbrlCustomType xbrlType, string valueToConvert);

        /// <summary>
        /// Connection usage queries: a boolean check, the ids of data objects tied to a connection
        /// id, and the document's connections of one type.
        /// </summary>
        bool CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection);
        List<string> GetDataObjectIdsUsingThisConnection(IRatDocument document, string connectionId);
        IEnumerable<IGenericDataConnection> GetAvailableConnections(IRatDocument document, string connectionType);
    }
}
