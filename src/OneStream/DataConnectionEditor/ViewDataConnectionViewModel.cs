/*
 * Shows an existing connection by filling the base connection form once, at construction, from the
 * parent's selected connection. Each pick list (bindings, scenario types, cubes) receives just the
 * connection's own stored value. That lets the validator's option checks pass when a value was
 * saved. Setting POV defaults is a no-op here, while stored POV defaults are loaded from the
 * connection.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Properties;
using Unity;
using OneStream.Bindings;
using OneStream.LogIn;
using OneStream.Models;
using OneStream.Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;

namespace OneStream.DataConnectionEditor
{
    /// <summary>
    ///     A OneStream <see cref="DataConnectionViewModelBase" /> with the Edit button's title.
    /// </summary>
    internal sealed class ViewDataConnectionViewModel : DataConnectionViewModelBase
    {
        public override string SaveButtonText { get; } = Resources.ConnectionFormSaveButton;

        public ViewDataConnectionViewModel(
            DataConnectionEditorViewModel parent
            , IBusyService busyService
            , IInteractionDialogService interactionDialogService
            , IMessageService messageService
            , IAzureAdService azureAdService
            , IOneStreamApiService oneStreamApiService
            , IBindingService bindingService
            , Func<OneStreamDataConnection, LogInViewModel> logInViewModelFactory
            , Func<CreateBindingViewModel> createBindingViewModelFactory
            )
            : base(parent
                  , busyService
                  , interactionDialogService
                  , messageService
                  , azureAdService
                  , oneStreamApiService
                  , bindingService
                  , logInViewModelFactory
                  , createBindingViewModelFactory)
        {
            // Runs after the base constructor has finished and reads the parent's
            // SelectedConnection at that moment; a null selection leaves the form empty.
            Initialize(Parent.SelectedConnection);
        }

        protected override Task DoSetPovDefaultsAsync()
        {
            // Setting POV defaults does nothing when viewing an existing connection.
            return Task.CompletedTask;
        }

        private void Initialize(OneStreamDataConnection connection)
        {
            Name = connection?.Name;

            // The binding is added to Bindings before it is selected, because the validator
            // accepts a binding only if it appears in that list.
            if (connection?.Binding != null)
            {
                Bindings.Add(connection.Binding);
                Binding = connection.Binding;
            }

            Application = connection?.Application;
            // Any state other than Opened, including a null connection, sets IsDisconnected, which
            // the validator reports as a connection not established.
            IsDisconnected = connection?.State != ConnectionState.Opened;

            if (connection?.ScenarioType != null)
            {
                ScenarioTypes.Add(connection.ScenarioType);
                // Single throws unless ScenarioTypes holds exactly the one item just added.
                ScenarioType = ScenarioTypes.Single();
            }
            else
            {
                ScenarioTypes.Clear();
                ScenarioType = null;
            }

            if (connection?.Cube != null)
            {
                // The connection keeps the cube as a name, so a OneStreamCube is built around it
                // to fit the Cubes list.
                Cubes.Add(new OneStreamCube {Name = connection.Cube});
                Cube = Cubes.Single();
            }
            else
            {
                Cubes.Clear();
                Cube = null;
            }

            if (connection != null)
            {
                LoadPovDefaults(connection);
            }
            else
            {
                // Single throws if PovDefaults is empty or holds more than one entry.
                PovDefaults.Single().Clear(); // Reset PovDefaults
            }

            // Validation starts without being awaited, so errors for the loaded values may appear
            // after the constructor returns.
            ValidateAllAsync();
        }
    }
}
