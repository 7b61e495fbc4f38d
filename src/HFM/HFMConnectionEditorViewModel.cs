/*
 * Concrete HFM connection editor. It hands its services and form factories to the base editor,
 * then sets a fixed header, a single service contract name and the connection provider. It builds
 * HFMDataConnection objects both for new connections and for imported ones.
 */
using System;
using System.Collections.Generic;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using HFM.ConnectionEditorForm;
using HFM.DataConnections;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;

namespace HFM
{
    public class HFMConnectionEditorViewModel : ConnectionEditorViewModel
    {
        public override ConnectionEditorHeaderInfo Header { get; }
        public override IReadOnlyCollection<string> Contracts { get; }

        public HFMConnectionEditorViewModel(
            HFMConnectionProvider provider,
            IDataService dataService,
            IMappingService mappingService,
            IMessageService messageService,
            IDocumentEditorState documentEditorState,
            IBusyService busyService,
            Func<ConnectionEditorViewModel, ViewHfmConnectionViewModel> viewFormFactory,
            Func<ConnectionEditorViewModel, AddHfmConnectionViewModel> addFormFactory,
            Func<ConnectionEditorViewModel, EditHfmConnectionViewModel> editFormFactory,
            ILoggerFacade logger)
            : base(dataService, mappingService,
                messageService, documentEditorState,
                busyService, viewFormFactory,
                addFormFactory, editFormFactory, logger)
        {
            // The header text uses the provider's static Version, so it needs no provider
            // instance.
            Header = new ConnectionEditorHeaderInfo
            {
                Text = "Oracle HFM " + HFMConnectionProvider.Version,
                Icon = "pack://application:,,,/GalveRia.HFM;component/Images/Hfm.png"
            };

            Contracts = new List<string> { "HFMWebService.IGalveRiaWebService" }.ToReadOnly();

            // The provider is checked only after Header and Contracts are set. A null provider
            // still throws before Provider is assigned.
            Ensure.That(provider, nameof(provider)).IsNotNull();

            Provider = provider;
        }

        public override HFMConnectionBase CreateNewConnection()
        {
            // A new connection takes its type from the provider, which here is the type string
            // derived from Version.
            return new HFMDataConnection {ConnectionType = Provider.ConnectionTypeName };
        }

        public override HFMConnectionBase CreateConnection(IGenericDataConnection connection)
        {
            // Imported connections are always wrapped in a new HFMDataConnection, even when they
            // already have that type.
            return new HFMDataConnection(connection);
        }
    }
}
