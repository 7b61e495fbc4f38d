/*
 * Describes this connection type to the host through GetInfo, builds new connections pre-filled
 * with the URL and point-of-view configuration keys, and opens or closes them for a document.
 * Version, SupportedVersions, SupportedConnectionTypes and ConnectionType are static and derived
 * from one another through base-class helpers, so every connection-type string comes from the same
 * Version and adaptor-type constant. Connection objects come from the injected factory, and two
 * providers compare equal when their ToString results match.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using Essbase.Data;
using EnsureThat;
using Services.Application.Contracts.MessageService;

#endregion

namespace Essbase
{
   public class EssbaseConnectionProvider : CredentialsBasedConnectionProvider<EssbaseDataConnection>, IEquatable<EssbaseConnectionProvider>
   {
      #region Constructors and Destructors

      public EssbaseConnectionProvider(IEssbaseDataConnectionFactory essbaseDataConnectionFactory,
                                       IMessageService messageService)
         : base(messageService)
      {
         Ensure.That(essbaseDataConnectionFactory, "essbaseDataConnectionFactory").IsNotNull();
         _essbaseDataConnectionFactory = essbaseDataConnectionFactory;
      }

      #endregion

      #region Public Properties

      public static string Version
      {
         get
         {
            return string.Empty;
         }
      }


      /// <summary>
      /// A single-element collection holding Version, rebuilt on every read.
      /// </summary>
      public static IReadOnlyCollection<string> SupportedVersions
      {
         get
         {
            return new[] {Version}.ToReadOnly();
         }
      }


      /// <summary>
      /// Computed by the base helper from the supported versions and the adaptor-type constant;
      /// CloseConnections filters on this list.
      /// </summary>
      public static IReadOnlyCollection<string> SupportedConnectionTypes
      {
         get
         {
            return GetSupportedConnectionTypes(SupportedVersions, DATA_ADAPTOR_TYPE);
         }
      }


      public static string ConnectionType
      {
         get
         {
            return GetConnectionType(Version, DATA_ADAPTOR_TYPE);
         }
      }


      public override string ConnectionTypeName
      {
         get
         {
            return ConnectionType;
         }
      }


      public override bool UsesMappings
      {
         get { return true; }
      }

      #endregion

      #region Public Methods and Operators

      /// <summary>
      /// EditorTypeName points the host at EssbaseConnectionEditorViewModel. The mapping column
      /// prefix is built from Version and the mapping-prefix constant, and UseMappings repeats
      /// UsesMappings.
      /// </summary>
      public override global::Data.ConnectionProviderInfo GetInfo()
      {
         return new global::Data.ConnectionProviderInfo
                {
                   Icon = "pack://application:,,,/GalveRia.Essbase;component/Images/Essbase16.png",
                   TypeName = GetType().AssemblyQualifiedName,
                   ConnectionType = ConnectionType,
                   UseMappings = true,
                   MappingColumnHeaderPrefix = GetMappingPrefix(Version, DATA_ADAPTOR_TYPE_MAPPING_PREFIX),
                   EditorTypeName = typeof (EssbaseConnectionEditorViewModel).AssemblyQualifiedName,
                   UserInterfaceDictionaryUri = "/GalveRia.Professional;component/src/Essbase/ConnectionResources.xaml",
                   DisplayOrder = global::Data.Enums.ConnectionProviderOrder.Essbase,
                   SupportedVersions = SupportedVersions,
                   AdaptorType = DATA_ADAPTOR_TYPE
                };
      }


      /// <summary>
      /// Each key is added with an empty value before UpdateConfiguration applies the passed
      /// settings, so the URL key and every POV key and path key exist before those settings are
      /// applied.
      /// </summary>
      public override IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings)
      {
         EssbaseDataConnection essbaseDataConnection = _essbaseDataConnectionFactory.Create();

         essbaseDataConnection.ConnectionType = ConnectionType;
         essbaseDataConnection.Configuration.Add("URL", String.Empty);
         essbaseDataConnection.Configuration.Add("POV_Scenario", String.Empty);
         essbaseDataConnection.Configuration.Add("POV_View", String.Empty);
         essbaseDataConnection.Configuration.Add("POV_ICP", String.Empty);

         essbaseDataConnection.Configuration.Add("POV_Scenario_Path", String.Empty);
         essbaseDataConnection.Configuration.Add("POV_View_Path", String.Empty);
         essbaseDataConnection.Configuration.Add("POV_ICP_Path", String.Empty);

         essbaseDataConnection.UpdateConfiguration(configurationSettings);

         return essbaseDataConnection;
      }


      #endregion

      #region Non-Public Methods

      /// <summary>
      /// Names the configuration entry that the base class treats as the endpoint; it matches the
      /// "URL" key seeded in GetConnection.
      /// </summary>
      protected override string EndpointNameConfigurationKey
      {
         get
         {
            return "URL";
         }
      }


      /// <summary>
      /// Reuses the instance when it already is an EssbaseDataConnection; any other generic
      /// connection is wrapped by the factory.
      /// </summary>
      protected override EssbaseDataConnection CreateConnection(IGenericDataConnection connection)
      {
         return connection as EssbaseDataConnection ?? _essbaseDataConnectionFactory.Create(connection);
      }


      /// <summary>
      /// Opens with LoadFingerPrintMatched and no busy state, whereas the editor reloads metadata
      /// and reports progress through a busy state.
      /// </summary>
      protected override void Connect(EssbaseDataConnection connection)
      {
         connection.OpenConnectionToServer(MetadataLoadingType.LoadFingerPrintMatched, true, null);
      }

      #endregion

      #region Infrastructure

      private const string DATA_ADAPTOR_TYPE = "Oracle Essbase";

      private const string DATA_ADAPTOR_TYPE_MAPPING_PREFIX = "Essbase";

      private readonly IEssbaseDataConnectionFactory _essbaseDataConnectionFactory;

      #endregion

      #region Equatable Implementation

      public override bool Equals(Object obj)
      {
         if (ReferenceEquals(null, obj))
         {
             return false;
         }

         return obj is EssbaseConnectionProvider && Equals((EssbaseConnectionProvider)obj);
      }


      /// <summary>
      /// Equality rests on ToString, and GetHashCode hashes the same string, so equal providers
      /// always share a hash code.
      /// </summary>
      public bool Equals(EssbaseConnectionProvider other)
      {
         return !ReferenceEquals(null,other) && other.ToString() == ToString();
      }

      public override int GetHashCode()
      {
         return ToString().GetHashCode();
      }
      #endregion




      /// <summary>
      /// Collects the document's connections whose type is a supported connection type and that are
      /// EssbaseDataConnection instances into a list. It then closes only those whose status is
      /// Pass and leaves the rest untouched.
      /// </summary>
      public override void CloseConnections(global::Data.IRatDocument ratDocument)
      {
         foreach (var connection in ratDocument.Connections.Items.Where(conn => SupportedConnectionTypes.Contains(conn.ConnectionType)).OfType<EssbaseDataConnection>().ToList().Where(c => c.Status == Common.Enums.DataAdaptorStatus.Pass))
         {
            connection.SetConnectionNullAndClosed();
         }
      }
   }
}
