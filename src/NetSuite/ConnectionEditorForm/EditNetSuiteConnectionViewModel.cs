/*
 * Edits an existing connection without touching it until save. The form works on _newConnection,
 * at first a shallow copy of the selected connection. That copy is replaced by a deep copy on the
 * first disconnect or when a different account is saved. Saving regenerates custom dimension
 * mappings, reloads credentials and dimensions when needed, and then copies configuration,
 * metadata, mappings, state and status from the working copy into the original. It then renames
 * the original, refreshing mapping column headers, and hands it back to the parent.
 * _isUsedShallowCopy records which kind of copy is live and decides whether the web service
 * adaptor moves across.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Common.Collections;
using Common.Extensions;
using EnsureThat;
using FluentValidation;
using NetSuite.Data;
using NetSuite.DataConnections;
using static NetSuite.Helpers.Enums;
using NetSuite.Properties;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Mapping;

namespace NetSuite.ConnectionEditorForm
{
	public sealed class EditNetSuiteConnectionViewModel : NetSuiteConnectionViewModelBase
	{
		private readonly IMappingService _mappingService;
		private NetSuiteDataConnection _newConnection;
		/// <summary>
		/// The connection held by the parent; it receives the edits only in
		/// InjectConfigurationAndMetadata and DoSaveAsync.
		/// </summary>
		private NetSuiteDataConnection _oldConnection;
		/// <summary>
		/// True while _newConnection is still the shallow copy made in LoadForm; it turns false
		/// once a deep copy replaces it and is never set back.
		/// </summary>
		private bool _isUsedShallowCopy;

		public override string SaveButtonText { get; } = Resources.NetSuiteConnectionEditorViewEditSaveButtonContent;

		public EditNetSuiteConnectionViewModel(IBusyService busyService, IMessageService messageService, ILoggerFacade logger,
			IMappingService mappingService, ConnectionEditorViewModel parent)
			: base(busyService, messageService, logger, parent)
		{
			Ensure.That(mappingService, nameof(mappingService)).IsNotNull();

			_mappingService = mappingService;
			LoadForm(Parent.SelectedConnection);
		}

		protected override async Task DoConnectToWebServiceAsync()
		{
			await ConnectToWebServiceInternalAsync(_newConnection);
		}

		protected override async Task DoSaveAsync()
		{
			_newConnection.GenerateCustomDimensionMappings();

			// Runs before injection so the metadata copied onto _oldConnection comes from the
			// account chosen now.
			await ReloadMetadataIfNeededAsync();

			InjectConfigurationAndMetadata();

			// Column headers are refreshed only when the name actually changed.
			if (_oldConnection.Name != Name)
			{
				_oldConnection.Name = Name;

				UpdateColumnHeaders();
			}

			Parent.SaveConnection(_oldConnection, false);
		}

		protected override void OnIsDisconnectedChanged()
		{
			// Only a change to disconnected needs handling.
			if (!IsDisconnected)
			{
				return;
			}

			// On the first disconnect the shallow copy is replaced by a deep copy and
			// CloseConnection is skipped; later disconnects close the deep copy's connection.
			if (_isUsedShallowCopy)
			{
				_newConnection = _newConnection.DeepCopy();
				_isUsedShallowCopy = false;
				return;
			}

			_newConnection.CloseConnection();
		}

		protected override void OnAccountTypeChanged()
		{
			Accounts.Clear();
			Accounts.AddRange(_newConnection.GetAccounts(SelectedAccountType));
			SelectedAccount = Accounts.FirstOrDefault();
		}

		private void LoadForm(NetSuiteDataConnection connection)
		{
			Ensure.That(connection, nameof(connection)).IsNotNull();

			_oldConnection = connection;
			_newConnection = connection.ShallowCopy();
			_isUsedShallowCopy = true;
			Name = connection.Name;
			// Counts as connected when the connection or the application is open; any other state
			// leaves the form disconnected.
			IsDisconnected = connection.ConnectionState != NetSuiteConnectionState.ConnectionOpen && connection.ConnectionState != NetSuiteConnectionState.ApplicationOpen;
			// Set before LoadAccounts because GetAccounts filters by SelectedAccountType; the
			// setter also runs OnAccountTypeChanged, which fills Accounts from the copy.
			SelectedAccountType  = connection.AccountType;
			if (!IsDisconnected)
			{
				// Loads accounts from the original connection, not from the copy.
				LoadAccounts(connection);
			}

			ValidateAllAsync();
		}

		private async Task ReloadMetadataIfNeededAsync()
		{
			// Choosing an account with a different internal id forces a deep copy and fresh
			// credentials; keeping the same account skips both.
			if (_oldConnection.LoginAccount.InternalId != SelectedAccount.InternalId)
			{
				await UpdateConnectionViaDeepCopyAsync();
				using (GetBusyStateToken(Resources.NetSuiteDownloadingMetadataBusyMessage))
				{
					await Task.Run(() => _newConnection.SetWebServiceAdaptorCredentials());
				}
			}

			// Dimensions are reloaded only in state ConnectionOpen; ApplicationOpen or a closed
			// state returns here.
			if (_newConnection.ConnectionState != NetSuiteConnectionState.ConnectionOpen)
			{
				return;
			}

			using (GetBusyStateToken(Resources.LoadingDimensionsBusyMessage))
			{
				await _newConnection.OpenApplicationAsync(true);
			}
		}

		private void InjectConfigurationAndMetadata()
		{
			_oldConnection.Configuration.Clear();
			_oldConnection.Configuration.AddRange(_newConnection.Configuration);

			// While still on the shallow copy the adaptor stays as it is; after a deep copy the
			// original's client is disposed and it takes the copy's adaptor.
			if (!_isUsedShallowCopy)
			{
				_oldConnection.DisposeWebServiceClient();
				_oldConnection.WebServiceAdaptor = _newConnection.WebServiceAdaptor;
			}

			_oldConnection.InjectMetadata(_newConnection);
			// Old dimension trees and mappings are cleared before the copy's mappings are added,
			// so nothing from earlier mappings is kept.
			_oldConnection.ClearAnyExistingDimensionTrees();
			_oldConnection.CustomDimensionMappings.Clear();
			_oldConnection.CustomDimensionMappings.AddRange(_newConnection.CustomDimensionMappings);
			_oldConnection.ConnectionState = _newConnection.ConnectionState;
			_oldConnection.Status = _newConnection.Status;
		}

		private void UpdateColumnHeaders()
		{
			_mappingService.UpdateColumnHeaders(Parent.Document);
		}

		private bool IsOldApplicationSelected()
		{
			return _oldConnection.ConnectionState == NetSuiteConnectionState.ApplicationOpen;
		}

		private async Task TryReestablishConnectionAsync(bool isApplicationChanged)
		{
			_newConnection.LoginInfo.IsCancelledLoggingProcess = false;
			await Task.Run(() => _newConnection.OpenConnectionToServer());
			if (!await TryOpenApplicationWithCachedPasswordAsync(isApplicationChanged))
			{
				ResetCachedPassword();
				await _newConnection.OpenApplicationAsync(isApplicationChanged);
			}
		}

		private async Task<bool> TryOpenApplicationWithCachedPasswordAsync(bool isApplicationChanged)
		{
			return !string.IsNullOrWhiteSpace(_newConnection.LoginInfo.Password) &&
			       await _newConnection.OpenApplicationAsync(isApplicationChanged);
		}

		private void ResetCachedPassword()
		{
			_newConnection.LoginInfo.Password = string.Empty;
		}

		private async Task UpdateConnectionViaDeepCopyAsync()
		{
			if (!_isUsedShallowCopy)
			{
				return;
			}

			// The deep copy runs on a worker thread, and the flag check above means it happens at
			// most once.
			_newConnection = await Task.Run(() => _newConnection.DeepCopy());
			_isUsedShallowCopy = false;
		}

		protected override IValidator GetValidator()
		{
			return new NetSuiteConnectionViewModelValidator();
		}

		protected override void LoadAccounts(NetSuiteDataConnection connection)
		{
			Accounts.Clear();
			if (IsDisconnected)
			{
				return;
			}

			Accounts.AddRange(GetAccounts(connection));
			// Matches by InternalId, null-safe on LoginAccount, and falls back to the first
			// account when none matches.
			SelectedAccount = Accounts.FirstOrDefault(a => a.InternalId == connection.LoginAccount?.InternalId) ?? Accounts.FirstOrDefault();
		}
	}
}
