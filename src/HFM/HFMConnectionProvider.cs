/*
 * Describes the HFM connection type to the host. It names the version and the supported versions,
 * derives connection-type strings from them, builds connections from configuration settings, and
 * closes a document's connections for the supported types. Equality and hashing both rest on
 * ToString, so two providers are equal exactly when their string forms match, and equal providers
 * get equal hash codes.
 */
using System;
using System.Collections.Generic;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using HFM.BaseClasses;
using HFM.DataConnections;
using Services.Application.Contracts.MessageService;

namespace HFM
{

    public sealed class HFMConnectionProvider : HFMConnectionProviderBase<HFMDataConnection>, IEquatable<HFMConnectionProvider>
    {
        public HFMConnectionProvider(IMessageService messageService) 
            : base(messageService)
        {
            
        }

        public static string Version => "11.1.2.1";

        /// <summary>
        /// A new list is created on each access, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public static List<string> SupportedVersions => new List<string>() { "", Version };

        public static System.Collections.Generic.IReadOnlyCollection<string> SupportedConnectionTypes
            => GetSupportedConnectionTypes(SupportedVersions, DATA_ADAPTOR_TYPE);

        public static string ConnectionType => GetConnectionType(Version, DATA_ADAPTOR_TYPE);
        public override string ConnectionTypeName => ConnectionType;
        
        public override global::Data.ConnectionProviderInfo GetInfo()
        {
            // The editor type passed here is HFMConnectionEditorViewModel, which ties this
            // provider to that editor.
            return GetInfo("/GalveRia.Professional;component/src/HFM/ConnectionResources.xaml", Version, SupportedVersions, typeof(HFMConnectionEditorViewModel));
        }

        public override bool Equals(object obj)
        {
            if(obj == null || !(obj is HFMConnectionProvider))
            {
                return false;
            }

            return Equals((HFMConnectionProvider)obj);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public bool Equals(HFMConnectionProvider other)
        {
            return other != null && this.ToString() == other.ToString();
        }


        public override IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings)
        {
            // Each call returns a new connection that is filled from the given settings.
            IGenericDataConnection connection = new HFMDataConnection();

            AddConfigurations(configurationSettings, connection);

            return connection;
        }

        public override void CloseConnections(global::Data.IRatDocument ratDocument)
        {
            CloseConnections(ratDocument, SupportedConnectionTypes);
        }

        protected override HFMDataConnection CreateConnection(IGenericDataConnection connection)
        {
            // Unlike the editor's CreateConnection, this reuses an existing HFMDataConnection
            // instead of wrapping it.
            return connection as HFMDataConnection ?? new HFMDataConnection(connection);
        }
    }
}
