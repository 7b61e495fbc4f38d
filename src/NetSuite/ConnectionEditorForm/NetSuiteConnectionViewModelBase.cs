/*
 * Holds the state shared by the add and edit connection forms: name, account type, account,
 * application, domain, the disconnected flag, the three commands and the lists behind the
 * selection controls. Most setters validate and call virtual hooks that subclasses override to
 * react to selections. ConnectToWebServiceInternalAsync toggles: when connected it disconnects,
 * otherwise it shows the login dialog. If the application then opens, it fills accounts and
 * restores the connection's account type and account. Busy messages are keyed to the parent
 * editor, and connection errors are logged and shown instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Collections;
using Common.Commands;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.BaseClasses;
using EnsureThat;
using GalaSoft.MvvmLight.CommandWpf;
using NetSuite.Data;
using NetSuite.DataConnections;
using static NetSuite.Helpers.Enums;
using NetSuite.Properties;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using SuccincT.Options;

namespace NetSuite.ConnectionEditorForm
{
	public abstract partial class NetSuiteConnectionViewModelBase : ValidatableViewModel
	{
		private string _name;
		private string _domain;
		private LoginAccount _selectedAccount;
		private string _selectedApplication;
		private string _selectedAccountType;
		/// <summary>
		/// Starts true, so a form counts as disconnected before any subclass sets it.
		/// </summary>
		private bool _isDisconnected = true;
		private readonly IBusyService _busyService;
		protected readonly IMessageService MessageService;
		protected readonly ILoggerFacade Logger;

		public ICommand SaveCommand { get; }

		public ICommand CancelCommand { get; }

		public ICommand ConnectToWebServiceCommand { get; }

		protected NetSuiteConnectionViewModelBase(IBusyService busyService, IMessageService messageService, ILoggerFacade logger,
			ConnectionEditorViewModel parent)
		{
			Ensure.That(busyService, nameof(busyService)).IsNotNull();
			Ensure.That(messageService, nameof(messageService)).IsNotNull();
			Ensure.That(logger, nameof(logger)).IsNotNull();
			Ensure.That(parent, nameof(parent)).IsNotNull();

			_busyService = busyService;
			MessageService = messageService;
			Logger = logger;
			Parent = parent;

			// Created once here; the properties have no setter, so subclasses clear and refill
			// Accounts instead of replacing it.
			Accounts = new SyncObservableCollection<LoginAccount>();
			AccountTypes = new SyncObservableCollection<string>();
			Applications = new SyncObservableCollection<string>();

			// Save is enabled only while the validator reports no errors.
			SaveCommand = new AsyncRelayCommand(DoSaveAsync, CanSave);
			// Cancel returns control to the parent editor without saving.
			CancelCommand = new RelayCommand(DoCancel);
			ConnectToWebServiceCommand = new AsyncRelayCommand(DoConnectToWebServiceAsync);
		}

		public ConnectionEditorViewModel Parent { get; }

		public string Name
		{
			get { return _name; }
			set { SetAndValidateValue(ref _name, value); }
		}

		public SyncObservableCollection<LoginAccount> Accounts { get; }

		public LoginAccount SelectedAccount
		{
			get { return _selectedAccount; }
			// Each selection setter validates and calls its matching virtual hook, which
			// subclasses use to refill Accounts or update the connection.
			set { SetAndValidateValue(ref _selectedAccount, value, OnAccountChanged); }
		}

		public string SelectedAccountType
		{
			get { return _selectedAccountType; }
			set { SetAndValidateValue(ref _selectedAccountType, value, OnAccountTypeChanged); }
		}

		public bool IsDisconnected
		{
			get { return _isDisconnected; }
			set { SetValue(ref _isDisconnected, value, OnIsDisconnectedChanged); }
		}

		public SyncObservableCollection<string> AccountTypes { get; }

		/// <summary>
		/// Holds the exception from the last failed GetAccounts call, and goes back to None on the
		/// next successful one.
		/// </summary>
		public Option<Exception> LastGetRoleNamesException { get; private set; } = Option<Exception>.None();

		public SyncObservableCollection<string> Applications { get; }

		public string SelectedApplication
		{
			get { return _selectedApplication; }
			set { SetAndValidateValue(ref _selectedApplication, value, OnApplicationChanged); }
		}

		public string Domain
		{
			get { return _domain; }
			// Domain is set without validation, unlike the other editable fields.
			set { SetValue(ref _domain, value, () => Domain); }
		}

		public virtual string SaveButtonText { get; }

		protected abstract void LoadAccounts(NetSuiteDataConnection connection);

		protected virtual Task DoConnectToWebServiceAsync() => Task.CompletedTask;

		protected virtual Task DoSetPovDefaultsAsync() => Task.CompletedTask;

		private bool CanSave() => !HasErrors;

		protected virtual Task DoSaveAsync() => Task.CompletedTask;

		private void DoCancel()
		{
			Parent.FinishEditing();
		}

		protected async Task ConnectToWebServiceInternalAsync(NetSuiteDataConnection connection)
		{
			// Acts as a toggle: when already connected, the same command disconnects and returns.
			if (!IsDisconnected)
			{
				DisconnectFromWebService(connection);
				return;
			}

			try
			{
				using (GetBusyStateToken(Resources.NetSuiteConnectionEditorViewModelConnectToServerBussyMessage))
				{
					// An open connection logged in with another account (compared with !=) is
					// closed before logging in again.
					if (connection.ConnectionState != NetSuiteConnectionState.ConnectionClosed && SelectedAccount != connection.LoginAccount)
					{
						DisconnectFromWebService(connection);
					}

					connection.Name = Name;

					if (SelectedAccount != null)
					{
						connection.LoginAccount = SelectedAccount;
					}

					// Clears any earlier cancellation before the login dialog is shown.
					connection.LoginInfo.IsCancelledLoggingProcess = false;
					await OpenConnectionToServerAsync(connection);
					// Only ApplicationOpen counts as success; any other state leaves the form
					// disconnected and shows no error.
					if (connection.ConnectionState == NetSuiteConnectionState.ApplicationOpen)
					{
						IsDisconnected = false;
						LoadAccounts(connection);

						if (connection.AccountType != null)
						{
							// Becomes null if the stored type is not in AccountTypes; the setter
							// runs OnAccountTypeChanged, which in subclasses refills Accounts
							// before the account is matched below by InternalId.
							SelectedAccountType = AccountTypes.FirstOrDefault(at => at == connection.AccountType);
						}
						if (connection.LoginAccount != null)
						{
							SelectedAccount = Accounts.FirstOrDefault(a => a.InternalId == connection.LoginAccount.InternalId);
						}
					}
				}

				// Commands re-query CanExecute once the busy token is disposed.
				CommandManager.InvalidateRequerySuggested();

			}
			catch (Exception ex)
			{
				// Logs full detail, shows only the message, and rethrows nothing.
				Logger.Error(string.Format("An exception during establishing connection to server : {0}", ex));
				MessageService.ShowError(ex.Message);
			}
		}

		protected virtual void OnIsDisconnectedChanged() { }

		protected virtual void OnAccountChanged() { }

		protected virtual void OnAccountTypeChanged() { }

		protected IReadOnlyCollection<LoginAccount> GetAccounts(NetSuiteDataConnection connection)
		{
			try
			{
				LastGetRoleNamesException = Option<Exception>.None();
				// Filters twice: GetAccounts receives the type, and the result is narrowed again
				// to accounts whose Type equals SelectedAccountType.
				return connection.GetAccounts(SelectedAccountType)
					.Where(x => x.Type == SelectedAccountType)
					.ToList();
			}
			catch (Exception ex)
			{
				LastGetRoleNamesException = ex;
				// On failure the exception is kept and an empty collection is returned, so callers
				// see no accounts rather than an exception.
				return CollectionEx.Empty<LoginAccount>();
			}
		}

		protected virtual void OnApplicationChanged()
		{

		}

		protected IDisposable GetBusyStateToken(string busyMessage)
		{
			// Busy state is keyed by the parent's BusyStateKey, so the message appears against
			// that editor.
			return _busyService.GetBusyStateToken(Parent.BusyStateKey, busyMessage);
		}

		private static Task OpenConnectionToServerAsync(NetSuiteDataConnection connection)
		{
			// Shows the login dialog synchronously and returns an already-completed task.
			connection.ShowLoginDialog();
			return Task.CompletedTask;
		}

		private void DisconnectFromWebService(NetSuiteDataConnection connection)
		{
			// Sets the state to closed, empties Accounts and clears the password; setting
			// IsDisconnected then runs OnIsDisconnectedChanged in subclasses.
			connection.ConnectionState = NetSuiteConnectionState.ConnectionClosed;
			Accounts.Clear();
			connection.LoginInfo.Password = null;
			IsDisconnected = true;
			
			CommandManager.InvalidateRequerySuggested();
		}

		private bool IsConnectionOpened(NetSuiteDataConnection connection)
		{
			return connection.ConnectionState == NetSuiteConnectionState.ConnectionOpen && (!connection.NeedCredentialsForRole || connection.LoginInfo.AreCredentialsValid);
		}
	}
}
