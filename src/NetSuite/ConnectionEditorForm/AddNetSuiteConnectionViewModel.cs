/*
 * Drives the form that creates a NetSuite connection. The constructor asks the parent editor for a
 * fresh connection object, marks the form disconnected and runs validation. Connecting goes
 * through the shared routine against that object, and then the account and account-type lists are
 * filled from it. Saving copies the form's fields onto the connection and sets its web-service
 * credentials on a worker thread. It then shows a POV defaults dialog, and the connection goes to
 * the parent only if every step succeeds and the dialog is confirmed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Collections;
using Common.Enums;
using Common.Extensions;
using Common.Interaction;
using DataAdaptors.Common.BaseClasses;
using NetSuite.Data;
using NetSuite.DataConnections;
using static NetSuite.Helpers.Enums;
using NetSuite.Properties;
using NetSuite.SetPOVDefaults;
using FluentValidation;
using Prism.Interactivity.InteractionRequest;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace NetSuite.ConnectionEditorForm
{
	public sealed class AddNetSuiteConnectionViewModel : NetSuiteConnectionViewModelBase
	{
		private readonly IMessageService _messageService;
		private readonly IInteractionDialogService _interactionDialogService;
		/// <summary>
		/// The connection being built; LoadForm creates it and every later step mutates it until
		/// DoSaveAsync hands it to Parent.
		/// </summary>
		private NetSuiteDataConnection _newConnection;

		public override string SaveButtonText { get; } = Resources.NetSuiteConnectionEditorViewAddAddButtonContent;

		public AddNetSuiteConnectionViewModel(IBusyService busyService, IMessageService messageService, ILoggerFacade logger,
			IInteractionDialogService interactionDialogService, ConnectionEditorViewModel parent)
			: base(busyService, messageService, logger, parent)
		{
			_messageService = messageService;
			_interactionDialogService = interactionDialogService;
			// LoadForm runs in the constructor, so _newConnection exists before any command or
			// property hook can reach it.
			LoadForm();
		}

		protected override void LoadAccounts(NetSuiteDataConnection connection)
		{
			Accounts.Clear();
			// While disconnected the list stays empty.
			if (IsDisconnected)
			{
				return;
			}

			Accounts.AddRange(GetAccounts(connection));
			// Prefers the account already recorded on the connection (compared with ==), else the
			// first in the list; null when the list is empty.
			SelectedAccount = Accounts.FirstOrDefault(a => a == connection.LoginAccount) ?? Accounts.FirstOrDefault();
		}

		protected override async Task DoConnectToWebServiceAsync()
		{
			await ConnectToWebServiceInternalAsync(_newConnection);

			// The shared connect routine toggles, so if it has just disconnected, IsDisconnected
			// is true and nothing is reloaded.
			if (IsDisconnected)
			{
				return;
			}

			LoadAccounts(_newConnection);
			// Keeps the connection's stored account type if it is listed, otherwise picks the
			// first type that has at least one account, or null when none has.
			SelectedAccountType = AccountTypes.FirstOrDefault(at => at == _newConnection.AccountType) ??
			                      AccountTypes.FirstOrDefault(at => _newConnection.GetAccounts(at).Any());
		}

		protected override async Task  DoSaveAsync()
		{
			// Short-circuits, so the POV dialog appears only after properties and credentials were
			// saved without error.
			if (!await TrySavePropertiesToConnectionAsync() || !TrySetPovs())
			{
				return;
			}

			// Passes true, whereas the edit form passes false for an existing connection.
			Parent.SaveConnection(_newConnection, true);
		}

		private bool TrySetPovs()
		{
			var interactionRequest = _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation<SetPOVDefaultsViewModel>>>("NetSuiteSetPovDefaultsDialog");
			Confirmation<SetPOVDefaultsViewModel> confirmation = null;
			var context = new Confirmation<SetPOVDefaultsViewModel>
			{
				Title = Resources.SetPOVDefaultsDialogTitle,
				Content = new SetPOVDefaultsViewModel(_messageService, _newConnection)
			};
			// The callback assigns confirmation, which is read right after Raise returns.
			interactionRequest.Raise(context, c => confirmation = c);
			if (!confirmation.Confirmed)
			{
				return false;
			}
			// Each connection-default POV writes two configuration entries, keyed by its Label and
			// by its Path, with values taken from the dialog's view model.
			foreach (var connectionDefaultPov in NetSuitePov.AllConnectionDefaults)
			{
				_newConnection.Configuration[connectionDefaultPov.Label] = confirmation.Content.GetLabel(connectionDefaultPov);
				_newConnection.Configuration[connectionDefaultPov.Path] = confirmation.Content.GetPath(connectionDefaultPov);
			}

			return true;
		}

		private void LoadForm()
		{
			_newConnection = Parent.CreateNewConnection();

			// Starting disconnected keeps Accounts empty until the user connects.
			IsDisconnected = true;

			ValidateAllAsync();
		}

		protected override void OnAccountTypeChanged()
		{
			Accounts.Clear();
			Accounts.AddRange(_newConnection.GetAccounts(SelectedAccountType));
			SelectedAccount = Accounts.FirstOrDefault();
		}

		protected override void OnAccountChanged()
		{
			if (SelectedAccount != null)
			{
				// A null selection, as after Accounts.Clear, leaves the previous login account on
				// the connection.
				_newConnection.LoginAccount = SelectedAccount;
			}
		}

		private async Task<bool> TrySavePropertiesToConnectionAsync()
		{
			_newConnection.Name = Name;
			_newConnection.LoginAccount = SelectedAccount;
			_newConnection.AccountType = SelectedAccountType;
			// Both the endpoint name and the role derive from the selected account's InternalId,
			// so an account must be selected here.
			_newConnection.EndPointName = SelectedAccount.InternalId;
			_newConnection.Role = _newConnection.GetRoleForAccount(SelectedAccount.InternalId);
			_newConnection.Status = DataAdaptorStatus.Unvalidated;

			_newConnection.StoreFingerPrintInConfig();

			using (GetBusyStateToken(Resources.NetSuiteDownloadingMetadataBusyMessage))
			{
				try
				{
					// Credential setup runs off the UI thread under a busy message; the token is
					// disposed after success or failure.
					await Task.Run(() => _newConnection.SetWebServiceAdaptorCredentials());
					return true;
				}
				catch (Exception ex)
				{
					// The full exception is logged, its message is shown, and false stops
					// DoSaveAsync before the POV dialog.
					Logger.Error(ex.ToString());
					_messageService.ShowError(ex.Message);
					return false;
				}
			}
		}

		protected override IValidator GetValidator()
		{
			return new NetSuiteConnectionViewModelValidator();
		}
	}
}
