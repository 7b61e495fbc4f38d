/*
 * Holds two plain data types for the Essbase adaptor. One is an immutable bundle of a connection,
 * a parent configuration view model and a show-table flag. The other is a settings section
 * declaring connection-method switches, member and query-result limits, and URL-plus-timeout pairs
 * for the query, datasource and admin services.
 */
using System;
using EnsureThat;
using Essbase;
using Data;
using Common;
using Common.Extensions;
using System.Windows.Controls;

namespace Essbase
{
    public sealed class EssbaseMultiAdaptorTableViewModelParameters
    {
        public EssbaseMultiAdaptorTableViewModelParameters( EssbaseDataConnection connection, EssbaseMultiAdaptorConfigurationViewModel parent, bool showTable )
        {
            // A null connection or parent fails these checks before any property is assigned, so
            // an instance never holds a null Connection or Parent.
            Ensure.That( connection, "connection" ).IsNotNull();
            Ensure.That( parent, "parent" ).IsNotNull();
            Connection = connection;
            Parent = parent;
            ShowTable = showTable;
        }

        public EssbaseDataConnection Connection
        {
            get;
        }

        public EssbaseMultiAdaptorConfigurationViewModel Parent
        {
            get;
        }

        public bool ShowTable
        {
            get;
        }
    }

    /// <summary>
    /// The properties are only declared here; any loading comes from the
    /// CustomAppSettingsSectionBase base, and no ranges are checked on limits or timeouts.
    /// </summary>
    public class EssbaseAppSettings : CustomAppSettingsSectionBase<EssbaseAppSettings>
    {
        public bool UseLegacyEssbaseConnectionMethod { get; set; }

        public bool AllowUserConfiguration { get; set; }

        public int DimensionMembersLimit { get; set; }

        public int DimensionMembersPerRequest { get; set; }

        public int QueryResultLimit { get; set; }

        public bool CheckUrlBeforeConnecting { get; set; }

        public string QueryServiceUrl { get; set; }

        public TimeSpan QueryServiceTimeout { get; set; }

        public string DatasourceServiceUrl { get; set; }

        public TimeSpan DatasourceServiceTimeout { get; set; }

        public string AdminServiceUrl { get; set; }

        public TimeSpan AdminServiceTimeout { get; set; }
    }
}
