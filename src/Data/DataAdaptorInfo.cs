/*
 * Immutable description of a data adaptor plugin: the constructor sets each property once and only
 * getters exist. Equality and the hash both use AdaptorName alone, so two infos with the same
 * adaptor name but different display names or flags match in sets and dictionaries. ToString
 * returns DisplayName, which is the text list controls show when they display an info directly.
 */
using System;
using Data.Enums;

namespace Data
{
    /// <summary>
    /// Provides all the details for Data Adaptor plugins.
    /// <para>A Data Adaptor plugin is a plugin imported into RA Author and dynamically loaded.</para>
    /// </summary>
    /// <remarks>
    /// Used when setting up the Data adaptor manager and instantiating the Data adaptors.
    /// </remarks>
    public sealed class DataAdaptorInfo : IEquatable<DataAdaptorInfo>
    {
        /// <summary>
        /// supportsReportVariables defaults to false when it is omitted. No argument is checked, so
        /// nulls are stored as given.
        /// </summary>
        public DataAdaptorInfo(string displayName, string adaptorName, string icon, string userInterfaceDictionaryUri, string typeName, bool supportsIndividualConfiguration, bool supportsMultiConfiguration, bool supportsRefreshLinks, string connectionProviderType, string dataTagTypePrefix, DataAdaptorOrder displayOrder, bool supportsReportVariables = false)
        {
            DisplayName = displayName;
            AdaptorName = adaptorName;
            Icon = icon;
            UserInterfaceDictionaryUri = userInterfaceDictionaryUri;
            TypeName = typeName;
            SupportsIndividualConfiguration = supportsIndividualConfiguration;
            SupportsMultiConfiguration = supportsMultiConfiguration;
            SupportsRefreshLinks = supportsRefreshLinks;
            SupportsReportVariables = supportsReportVariables;
            ConnectionProviderType = connectionProviderType;
            DataTagTypePrefix = dataTagTypePrefix;
            DisplayOrder = displayOrder;
        }

        public string DisplayName { get; }

        
        public string AdaptorName { get; }

        public string Icon { get; }

        public string UserInterfaceDictionaryUri { get; }

        public string TypeName { get; }

        public bool SupportsIndividualConfiguration { get; }

        public bool SupportsMultiConfiguration { get; }

        public bool SupportsRefreshLinks { get; }

        public bool SupportsReportVariables { get; }

        public string ConnectionProviderType { get; }

        public string DataTagTypePrefix { get; }

        public DataAdaptorOrder DisplayOrder { get; }

        public override int GetHashCode()
        {
            // A null AdaptorName hashes to 0. This agrees with Equals, where two null names
            // compare equal.
            return AdaptorName?.GetHashCode() ?? 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DataAdaptorInfo);
        }

        public bool Equals(DataAdaptorInfo other)
        {
            // A null other gives false; otherwise only the adaptor names are compared, with
            // ordinal string equality.
            return other != null && AdaptorName == other.AdaptorName;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
