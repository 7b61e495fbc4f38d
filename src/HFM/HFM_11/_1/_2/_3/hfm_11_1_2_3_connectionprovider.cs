using HFM.DataConnections;
using EnsureThat;

namespace HFM.HFM_11._1._2._3
{
   using System;
   using System.Collections.Generic;
   using DataAdaptors.Common.Contracts;
   using global::Data;
   using Services.Application.Contracts.MessageService;
   using DataAdaptors.Common.BaseClasses;
   using HFM.BaseClasses;
   using Polly;
   using Polly.Registry;

   public sealed class HFM_11_1_2_3_ConnectionProvider : HFMConnectionProviderBase<HFM_11_1_2_3_DataConnection>, IEquatable<HFM_11_1_2_3_ConnectionProvider>
    {
      private readonly IPolicyRegistry<string> _policyRegistry;
      public HFM_11_1_2_3_ConnectionProvider(IPolicyRegistry<string> policyRegistry, IMessageService messageService) : base(messageService)
      {
         Ensure.That(policyRegistry, "policyRegistry").IsNotNull();

         _policyRegistry = policyRegistry;
      }

      public static string Version { get { return "11.1.2.3"; } }

      /// <summary>
      /// Builds a new one-element list on each call, so a caller changing it does not affect later
      /// calls.
      /// </summary>
      public static List<string> SupportedVersions { get { return new List<string> { Version }; } }

      public static IReadOnlyCollection<string> SupportedConnectionTypes
      {
         get { return BaseConnectionProvider.GetSupportedConnectionTypes(SupportedVersions, DATA_ADAPTOR_TYPE); }
      }

      public override string ConnectionTypeName { get { return ConnectionType; } }

      public static string ConnectionType { get { return BaseConnectionProvider.GetConnectionType(Version, DATA_ADAPTOR_TYPE); } }

      public override ConnectionProviderInfo GetInfo()
      {
         return GetInfo("/GalveRia.Professional;component/src/HFM/ConnectionResources_11_1_2_3.xaml", Version, SupportedVersions, typeof(HFM_11_1_2_3_ConnectionEditorViewModel));
      }

      public override void InitializeConnections(IRatDocument document, IEnumerable<IGenericDataConnection> connections)
      {
         // Switch policy at initialization
         var retryPolicy = _policyRegistry["HfmRetryPolicyKey"];
         // For the span of base initialization, lookups of HfmRetryPolicyKey in the registry get
         // the document-opening policy instead.
         _policyRegistry["HfmRetryPolicyKey"] = _policyRegistry["HfmRetryWhileDocumentOpeningPolicyKey"];

         base.InitializeConnections(document, connections);

         // Puts the saved policy back so later calls use the normal retry policy again.
         _policyRegistry["HfmRetryPolicyKey"] =retryPolicy;
      }

      public override IGenericDataConnection GetConnection(IEnumerable<KeyValuePair<string, string>> configurationSettings)
      {
         IGenericDataConnection connection = new HFM_11_1_2_3_DataConnection();
         AddConfigurations(configurationSettings, connection);
         return connection;
      }

      public override void CloseConnections(IRatDocument document)
      {
         CloseConnections(document, SupportedConnectionTypes);
      }

      protected override HFM_11_1_2_3_DataConnection CreateConnection(IGenericDataConnection connection)
      {
         // An instance that already has the concrete type is returned as is; any other connection
         // is passed to a new concrete instance's constructor.
         return (connection as HFM_11_1_2_3_DataConnection ?? new HFM_11_1_2_3_DataConnection(connection));
      }

      public override bool Equals(object obj)
      {
         return Equals(obj as HFM_11_1_2_3_ConnectionProvider);
      }

      public override int GetHashCode()
      {
         return this.ToString().GetHashCode();
      }

      public bool Equals(HFM_11_1_2_3_ConnectionProvider other)
      {
         // With a null other, null is compared to this instance's string, so the result is false
         // unless that string is null.
         return other?.ToString() == this.ToString();
      }
   }
}
