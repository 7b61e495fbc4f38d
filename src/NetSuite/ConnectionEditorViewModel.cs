/*
 * Abstract view model for editing NetSuite connections. Subclasses decide how connections are
 * created. This class supplies form creation through injected factories, plus connection opening,
 * fingerprint checking and test reporting, to its credentials-based base class.
 * EstablishConnectionAsync runs OpenConnection on a worker thread. A connection counts as
 * established only when its state is ApplicationOpen, and that single check also decides whether a
 * test passed and whether changes are flagged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using NetSuite.ConnectionEditorForm;
using NetSuite.DataConnections;
using static NetSuite.Helpers.Enums;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Presentation.Contracts;

namespace NetSuite
{
	public abstract class ConnectionEditorViewModel : CredentialsBasedConnectionEditorViewModelBase<NetSuiteDataConnection>
	{
		#region  Fields 

		/// <summary>
		/// Each factory receives this view model and builds the form object that the matching
		/// Create...Form override returns.
		/// </summary>
		private readonly Func<ConnectionEditorViewModel, ViewNetSuiteConnectionViewModel> _viewFormFactory;
		private readonly Func<ConnectionEditorViewModel, AddNetSuiteConnectionViewModel> _addFormFactory;
		private readonly Func<ConnectionEditorViewModel, EditNetSuiteConnectionViewModel> _editFormFactory;

		#endregion

		#region  Public Methods 

		public abstract NetSuiteDataConnection CreateNewConnection();

		public abstract NetSuiteDataConnection CreateConnection(IGenericDataConnection connection);

		#endregion

		#region  Constructor 

		protected ConnectionEditorViewModel(
			IDataService dataService,
			IMappingService mappingService,
			IMessageService messageService,
			IDocumentEditorState documentEditorState,
			IBusyService busyService,
			Func<ConnectionEditorViewModel, ViewNetSuiteConnectionViewModel> viewFormFactory,
			Func<ConnectionEditorViewModel, AddNetSuiteConnectionViewModel> addFormFactory,
			Func<ConnectionEditorViewModel, EditNetSuiteConnectionViewModel> editFormFactory,
			ILoggerFacade logger) : base(busyService, documentEditorState, logger, dataService, mappingService, messageService)
		{
			EnsureThat.Ensure.That(viewFormFactory, nameof(viewFormFactory)).IsNotNull();
			EnsureThat.Ensure.That(addFormFactory, nameof(addFormFactory)).IsNotNull();
			EnsureThat.Ensure.That(editFormFactory, nameof(editFormFactory)).IsNotNull();

			_viewFormFactory = viewFormFactory;
			_addFormFactory = addFormFactory;
			_editFormFactory = editFormFactory;

			// Called last in the constructor, once all three factories have been checked and
			// stored.
			LoadViewForm();
		}

		#endregion

		#region  Overriden Methods 
		/// <summary>
		/// A connection already in ApplicationOpen is returned as is, without reconnecting.
		/// Otherwise the cached password is cleared and the cancel flag is reset, so that an
		/// earlier cancellation cannot stop OpenConnection from opening the application. LoginInfo
		/// is returned whether or not the attempt succeeded.
		/// </summary>
		protected override async Task<Common.UserLoginInfo> EstablishConnectionAsync(NetSuiteDataConnection connection, BusyState busyState)
		{
			if (IsConnectionEstablished(connection))
			{
				return connection.LoginInfo;
			}

			connection.ClearCachedPassword();
			connection.LoginInfo.IsCancelledLoggingProcess = false;

			await Task.Run(() => OpenConnection(connection, connection.LoginInfo, busyState));

			if (IsConnectionEstablished(connection))
			{
				// Changes are flagged only when the attempt ends in ApplicationOpen, so a failed
				// or cancelled login leaves AreAnyChangesMade untouched.
				AreAnyChangesMade = true;
			}

			return connection.LoginInfo;
		}

		protected override void AddConnection(IGenericDataConnection genericDataConnection)
		{
			// Connections that are not already NetSuiteDataConnection instances are converted by
			// the subclass's CreateConnection before being added.
			var connection = genericDataConnection as NetSuiteDataConnection ?? CreateConnection(genericDataConnection);
			Connections.Add(connection);
		}

		protected override object CreateAddForm()
		{
			return _addFormFactory(this);
		}

		protected override object CreateEditForm()
		{
			return _editFormFactory(this);
		}

		protected override object CreateViewForm()
		{
			return _viewFormFactory(this);
		}

		protected override void TestConnections(bool isExternalCall)
		{
			// Hands the base overload a selector that reads each connection's login account
			// InternalId.
			base.TestConnections(isExternalCall, c => c.LoginAccount.InternalId);
		}

		protected override string GetTestConnectionMessage(NetSuiteDataConnection connection)
		{
			return string.Format(Properties.Resources.TestingConnectionBusyMessage, connection.Name);
		}

		protected sealed override void ShowTestConnectionsMessage()
		{
			// Counts the connections in ApplicationOpen; for example, 2 of 3 passing formats the
			// message with 2 and 3.
			var testedConnections = Connections.Count(IsTestPassedConnection);
			MessageService.ShowInformation(
				string.Format(Properties.Resources.TestConnectionResultMessage, testedConnections, Connections.Count));
		}

		/// <summary>
		/// Opens in two steps: first the server, then the application, but only when login was not
		/// cancelled and the connection did not end up ConnectionClosed. A null loginInfo gives
		/// null, which is not true, so the application is still opened.
		/// </summary>
		protected sealed override void OpenConnection(NetSuiteDataConnection connection, UserLoginInfo loginInfo, BusyState busyState)
		{
			connection.OpenConnectionToServer();
			if (loginInfo?.IsCancelledLoggingProcess != true && connection.ConnectionState != NetSuiteConnectionState.ConnectionClosed)
			{
				connection.OpenApplication(true);
			}
		}

		protected sealed override void CheckOpenedConnection(NetSuiteDataConnection connection)
		{
			// An error is shown only for an open connection whose fingerprint check is enabled and
			// whose configured fingerprint does not match its FingerPrint.
			if (connection.ConnectionState == NetSuiteConnectionState.ConnectionClosed || !connection.IsCheckFingerPrint() || connection.DoesConfigFingerPrintMatched(connection.FingerPrint))
			{
				return;
			}

			MessageService.ShowError(string.Format(Properties.Resources.ConnectionEditorViewModelConnFromTemplateAndCustomDimChangedMessage, connection.Name));
		}

		protected sealed override bool IsTestPassedConnection(NetSuiteDataConnection connection)
		{
			return IsConnectionEstablished(connection);
		}

		protected override void OnConnectionDeleted(NetSuiteDataConnection connection)
		{
			// Base handling runs first; the token is revoked afterwards.
			base.OnConnectionDeleted(connection);

			connection.RevokeToken();
		}
		private static bool IsConnectionEstablished(NetSuiteDataConnection connection)
		{
			return connection.ConnectionState == NetSuiteConnectionState.ApplicationOpen;
		}
		#endregion
	}
}
