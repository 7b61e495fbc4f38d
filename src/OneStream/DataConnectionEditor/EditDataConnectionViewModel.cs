/*
 * Drives the form for editing the connection selected in the parent editor. It starts from a
 * shallow copy of that connection and fills the form from it, including whether it is currently
 * open. The first time the form becomes disconnected, it switches to a deep copy of the original.
 * On save, the edited values are copied back into the original object with InjectFrom. The
 * original is then marked Opened and passed to the parent without the mapping panel.
 */
using System.Linq;
using Common.Extensions;
using System.Threading.Tasks;
using DataAdaptors.Common;
using System;
using OneStream.Bindings;
using OneStream.LogIn;
using OneStream.Models;
using OneStream.Services;
using Services.Application.Contracts;
using FluentValidation;
using Services.Application.Contracts.MessageService;

namespace OneStream.DataConnectionEditor
{
	/// <summary>
	/// View model for editing an existing <seealso cref="OneStreamDataConnection"/>.
	/// </summary>
	internal sealed class EditDataConnectionViewModel : DataConnectionViewModelBase
	{
		private readonly OneStreamDataConnection _oldConnection;
		private OneStreamDataConnection _newConnection;
		private bool _isUsedShallowCopy;

		public EditDataConnectionViewModel(DataConnectionEditorViewModel parent, IBusyService busyService, IInteractionDialogService interactionDialogService,
			IMessageService messageService, IAzureAdService azureAdService, IOneStreamApiService oneStreamApiService,
			IBindingService bindingService, Func<OneStreamDataConnection, LogInViewModel> logInViewModelFactory,
			Func<CreateBindingViewModel> createBindingViewModelFactory) :
			base(parent, busyService, interactionDialogService, messageService, azureAdService, oneStreamApiService, bindingService, logInViewModelFactory, createBindingViewModelFactory)
		{
			// Parent.SelectedConnection must be non-null here, since ShallowCopy is called on it
			// directly.
			_oldConnection = Parent.SelectedConnection;
			_newConnection = _oldConnection.ShallowCopy();
			_isUsedShallowCopy = true;

			Initialize(_newConnection);
		}

		public override string SaveButtonText { get; } = DataAdaptors.Common.Properties.Resources.ConnectionFormSaveButton;

		protected override async Task DoSetPovDefaultsAsync()
		{
			await TrySetPovsAsync(_newConnection);
		}

		protected override async Task DoConnectAsync()
		{
			await ConnectInternal(_newConnection);
		}

		protected override async Task DoSaveAsync()
		{
			using (GetBusyStateToken(DataAdaptors.Common.Properties.Resources.SavingConnectionBusyMessage))
			{
				var succeeded = await TrySavePropertiesToConnectionAsync(_newConnection);
				if (!succeeded)
				{
					return;
				}
				// The original instance is updated in place and not replaced, so the parent
				// receives the same object it already holds.
				_oldConnection.InjectFrom(_newConnection);
				_oldConnection.State = ConnectionState.Opened;
				Parent.SaveConnection(_oldConnection, showMappingPanel: false);
			}
		}

		protected override void OnIsDisconnectedChanged()
		{
			// Connecting is ignored; only a change to disconnected needs work.
			if (!IsDisconnected) return;
			// The first disconnect replaces the shallow copy with a fresh deep copy of the
			// original, dropping any values set on the shallow copy. Later disconnects close the
			// working copy instead.
			if (_isUsedShallowCopy)
			{
				_newConnection = _oldConnection.DeepCopy();
				_isUsedShallowCopy = false;
			}
			else
			{
				_newConnection.Close();
			}
		}

		protected override FluentValidation.IValidator GetValidator()
		{
			return new DataConnectionViewModelValidator();
		}

		private void Initialize(OneStreamDataConnection connection)
		{
			Name = connection.Name;
			Binding = connection.Binding;
			Application = connection.Application;
			IsDisconnected = connection.State != ConnectionState.Opened;

			ScenarioTypes.Clear();
			Cubes.Clear();
			// If loading scenario types throws the missing-adapter exception, cubes are never
			// loaded and stay empty; only an error message is shown.
			try
			{
				ScenarioTypes.AddRange(GetScenarioTypes(connection));
				Cubes.AddRange(GetCubes(connection));
			}
			catch (OneStreamMissingAdapterException ex)
			{
				MessageService.ShowError(string.Format(Properties.Resources.MissingScenarioTypesOrCubesAdapterExceptionText, ex.AdapterName));
			}

			ScenarioType = connection.ScenarioType;
			// Gives null when no loaded cube has the stored name, for example after the cube list
			// failed to load.
			Cube = Cubes.SingleOrDefault(c => c.Name == connection.Cube);
			LoadKnownServers();

			LoadBindings();
			LoadPovDefaults(connection);
			ValidateAllAsync();
		}
	}
}
