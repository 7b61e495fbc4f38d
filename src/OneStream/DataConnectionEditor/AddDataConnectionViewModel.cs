/*
 * Drives the form for creating a new OneStream connection. The constructor takes one fresh
 * connection from the factory, marks the form as disconnected and seeds the name from the app
 * settings. It then loads known servers and bindings and starts validation. The connect,
 * POV-default and save actions each pass that same connection to base-class helpers. Saving hands
 * it to the parent editor with the mapping panel shown.
 */
using System;
using System.Threading.Tasks;
using DataAdaptors.Common;
using OneStream.Bindings;
using OneStream.LogIn;
using OneStream.Models;
using OneStream.Properties;
using OneStream.Services;
using Services.Application.Contracts;
using FluentValidation;
using Services.Application.Contracts.MessageService;

namespace OneStream.DataConnectionEditor
{
	/// <summary>
	/// View model for adding a new <see cref="OneStreamDataConnection"/>.
	/// </summary>
	internal sealed class AddDataConnectionViewModel : DataConnectionViewModelBase
	{
		private readonly OneStreamDataConnection _newConnection;

		public AddDataConnectionViewModel(DataConnectionEditorViewModel parent, IMessageService messageService, IBusyService busyService,
			IInteractionDialogService interactionDialogService, IAzureAdService azureAdService, IOneStreamApiService oneStreamApiService,
			IBindingService bindingService, IDataConnectionFactory<OneStreamDataConnection> dataConnectionFactory,
			Func<OneStreamDataConnection, LogInViewModel> logInViewModelFactory, Func<CreateBindingViewModel> createBindingViewModelFactory) :
			base(parent, busyService, interactionDialogService, messageService, azureAdService, oneStreamApiService, bindingService, logInViewModelFactory, createBindingViewModelFactory)
		{
			// Created once and kept for the form's lifetime, so whatever connecting or POV loading
			// sets on it is what gets saved.
			_newConnection = dataConnectionFactory.Create();

			IsDisconnected = true;

			OneStreamAppSettings appSettings = OneStreamAppSettings.Current;
			Name = appSettings.DefaultConnectionName;

			LoadKnownServers();
			LoadBindings();

			// Not awaited, because a constructor cannot await; it checks the defaults assigned
			// above.
			ValidateAllAsync();
		}

		public override string SaveButtonText { get; } = DataAdaptors.Common.Properties.Resources.ConnectionFormAddButtonText;

		protected override async Task DoSaveAsync()
		{
			using (GetBusyStateToken(DataAdaptors.Common.Properties.Resources.BusyMessage))
			{
				var succeeded = await TrySavePropertiesToConnectionAsync(_newConnection);
				// A failed copy of the form values returns before the parent is called, so nothing
				// is saved.
				if (!succeeded)
					return;
				Parent.SaveConnection(_newConnection, showMappingPanel: true);
			}
		}

		protected override async Task DoConnectAsync()
		{
			await ConnectInternal(_newConnection);
		}

		protected override async Task DoSetPovDefaultsAsync()
		{
			await TrySetPovsAsync(_newConnection);
		}

		protected override FluentValidation.IValidator GetValidator()
		{
			return new DataConnectionViewModelValidator();
		}
	}
}
