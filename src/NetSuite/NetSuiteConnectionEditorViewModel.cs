using System;
using System.Collections.Generic;
using Data;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using NetSuite.ConnectionEditorForm;
using NetSuite.DataConnections;
using NetSuite.Services;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;

namespace NetSuite
{
    /// <summary>
    ///     Represents editor view model logic for <see cref="NetSuiteDataConnection" />.
    /// </summary>
    public sealed class NetSuiteConnectionEditorViewModel : ConnectionEditorViewModel
    {
        /// <summary>
        ///     Factory for creation correct connection for this provider
        /// </summary>
        private readonly IConnectionFactory _connectionFactory;

        #region Constructors

        /// <summary>
        ///     Initializes a new connection view with connection information.
        /// </summary>
        /// <param name="provider">The connection provider.</param>
        /// <param name="dataService">The instance of <see cref="IDataService"/></param>
        /// <param name="mappingService">The instance of <see cref="IMappingService" />.</param>
        /// <param name="messageService">The instance of <see cref="IMessageService" />.</param>
        /// <param name="documentEditorState">The instance of <see cref="IDocumentEditorState" />.</param>
        /// <param name="busyService">The instance of <see cref="IBusyService" />.</param>
        /// <param name="viewFormFactory">The factory function that provides <see cref="ViewNetSuiteConnectionViewModel" /> instance.</param>
        /// <param name="addFormFactory">The factory function that provides <see cref="AddNetSuiteConnectionViewModel" /> instance.</param>
        /// <param name="editFormFactory">The factory function that provides <see cref="EditNetSuiteConnectionViewModel" /> instance.</param>
        /// <param name="connectionFactory">factory object that provides new instances of connections</param>
        /// <param name="logger">Instance of <see cref="ILoggerFacade" />.</param>
        public NetSuiteConnectionEditorViewModel(NetSuiteConnectionProvider provider
            , IDataService dataService
            , IMappingService mappingService
            , IMessageService messageService
            , IDocumentEditorState documentEditorState
            , IBusyService busyService
            , Func<ConnectionEditorViewModel, ViewNetSuiteConnectionViewModel> viewFormFactory
            , Func<ConnectionEditorViewModel, AddNetSuiteConnectionViewModel> addFormFactory
            , Func<ConnectionEditorViewModel, EditNetSuiteConnectionViewModel> editFormFactory
            , IConnectionFactory connectionFactory
            , ILoggerFacade logger)
            : base(dataService, mappingService, messageService, documentEditorState, busyService, viewFormFactory, addFormFactory, editFormFactory, logger)
        {
            // Header is get-only, so it can be assigned only here in the constructor; the icon
            // uses the same pack URI as the provider's Info.
            Header = new ConnectionEditorHeaderInfo { Text = "Oracle NetSuite", Icon = @"pack://application:,,,/GalveRia.NetSuite;component/Images/NetSuite.png" };

            //initialise members
            _connectionFactory = connectionFactory;

            //precondition
            Ensure.That(provider, "provider").IsNotNull();

            //main code
            Provider = provider;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Connection editor header information.
        /// </summary>
        public override ConnectionEditorHeaderInfo Header { get; }

        #endregion

        #region Methods

        public override NetSuiteDataConnection CreateNewConnection()
        {
            // The factory supplies a blank connection; the connection type is stamped from the
            // provider so the new connection is matched to this adaptor's current version.
            var result = _connectionFactory.Create();
            result.ConnectionType = Provider.ConnectionTypeName;
            return result;
        }

        /// <summary>
        /// Conversion of a generic connection is left entirely to the factory, so the result
        /// carries whatever connection type the source had.
        /// </summary>
        public override NetSuiteDataConnection CreateConnection(IGenericDataConnection connection)
        {
            return _connectionFactory.CreateFrom(connection);
        }

        /// <summary>
        /// NetSuite connections take part in the entity mapping only.
        /// </summary>
        protected override IEnumerable<MappingIdentifierType> GetMappingTypes()
        {
            return new[] { MappingIdentifierType.EntityIdentifier };
        }

        #endregion
    }
}
