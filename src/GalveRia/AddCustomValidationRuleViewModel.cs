/*
 * Exposes one command that starts adding a custom validation rule. The command is enabled only
 * while the table editor has at least one selected cell anchor. Running it first requires Full
 * license access, then resolves the custom validation view model from the Unity container and runs
 * that view model's add command.
 */
namespace GalveRia
{
    using System.Linq;
    using System.Windows.Input;
    using global::Controls.TableEditor.Interfaces;
    using Data;
    using GalaSoft.MvvmLight.Command;
    using Unity;
    using Common.ViewModelInfrastructure;
    using GalveRia.CustomValidation;
    using Services.Interfaces;
    
    internal sealed class AddCustomValidationRuleViewModel : ViewModel, IAddCustomValidationRule
    {
        #region Fields

        /// <summary>
        /// The tables editor view model.
        /// </summary>
        private readonly TablesDocumentEditorViewModel _tablesDocumentEditor;
        private readonly ILicensingService _licensingService;
        /// <summary>
        /// Used to resolve CustomValidationViewModel each time the command runs, rather than once
        /// at construction.
        /// </summary>
        private readonly IUnityContainer _container;

        #endregion
       
        public AddCustomValidationRuleViewModel(
            TablesDocumentEditorViewModel tablesDocumentEditor,
            ILicensingService licensingService,
            IUnityContainer container)
        {
            this._tablesDocumentEditor = tablesDocumentEditor;
            this._licensingService = licensingService;
            this._container = container;

            // The command is created here, so the property is set as soon as the object exists.
            this.InitializeCommands();
        }

        public ICommand AddCustomValidationRuleCommand { get; private set; }

        private void InitializeCommands()
        {
            this.AddCustomValidationRuleCommand = new RelayCommand(DoAddCustomValidationRule, CanAddCustomValidationRule);
        }

        private void DoAddCustomValidationRule()
        {
            // Without Full license access the method returns and no rule is added.
            if (!_licensingService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
            {
                return;
            }

            // The add command is given null as its parameter.
            _container.Resolve<CustomValidationViewModel>().AddCommand.Execute(null);
        }
        
        private bool CanAddCustomValidationRule()
        {
            // Reads the editor's current selection each time, so the result follows selection
            // changes; an empty selection disables the command.
            return this._tablesDocumentEditor.SelectedCellAnchorIds.Any();
        }
    }
}
