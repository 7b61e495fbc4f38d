/*
 * Sets up the shared connection editor for one HFM version. The constructor hands services and
 * form factories to the base, then fixes the header, the accepted contract names and the provider.
 * New connections get the provider's connection type name, while existing generic connections are
 * wrapped in this version's connection type.
 */
using HFM.ConnectionEditorForm;
using Data;
using EnsureThat;

namespace HFM.HFM_11._1._2._3
{
   using System.Collections.Generic;
   using global::Data;
   using DataAdaptors.Common.Contracts;
   using global::HFM.DataConnections;

   public class HFM_11_1_2_3_ConnectionEditorViewModel : ConnectionEditorViewModel
   {

      public HFM_11_1_2_3_ConnectionEditorViewModel(HFM_11_1_2_3_ConnectionProvider provider, Services.Contracts.Data.IDataService dataService, Services.Contracts.Mapping.IMappingService mappingService,
         Services.Application.Contracts.MessageService.IMessageService messageService, Services.Presentation.Contracts.IDocumentEditorState documentEditorState, Services.Application.Contracts.IBusyService busyService,
         System.Func<ConnectionEditorViewModel, ViewHfmConnectionViewModel> viewFormFactory, System.Func<ConnectionEditorViewModel, AddHfmConnectionViewModel> addFormFactory, System.Func<ConnectionEditorViewModel, EditHfmConnectionViewModel> editFormFactory, Prism.Logging.ILoggerFacade logger)
         : base(dataService, mappingService, messageService, documentEditorState, busyService, viewFormFactory, addFormFactory, editFormFactory, logger)
      {
         // A null provider throws here rather than failing later, when CreateNewConnection reads
         // Provider.ConnectionTypeName.
         Ensure.That(provider, "provider").IsNotNull();

         // Header text carries a trailing plus, showing this editor also serves later versions.
         this.Header = new ConnectionEditorHeaderInfo { Text = "Oracle HFM " + HFM_11_1_2_3_ConnectionProvider.Version + "+", Icon = "pack://application:,,,/GalveRia.HFM;component/Images/Hfm.png" };
         this.Contracts = new [] { "HFM11123WebService.IGalveRiaWebService" , "Hfm11124WebService.HfmWebService" };
         this.Provider = provider;
      }

      public override HFMConnectionBase CreateNewConnection()
      {
         // New connections are stamped with the provider's type name so they are routed back to
         // this provider.
         return new HFM_11_1_2_3_DataConnection { ConnectionType = this.Provider.ConnectionTypeName};
      }

      public override HFMConnectionBase CreateConnection(IGenericDataConnection connection)
      {
         // This always wraps in a new connection, even one already of this type, unlike the
         // provider's CreateConnection, which reuses such connections.
         return new HFM_11_1_2_3_DataConnection(connection);
      }

      /// <summary>
      /// Get-only overrides like this and Contracts can be assigned only in the constructor, so
      /// both stay fixed afterwards.
      /// </summary>
      public override ConnectionEditorHeaderInfo Header { get; }

      public override IReadOnlyCollection<string> Contracts { get; }
   }
}
