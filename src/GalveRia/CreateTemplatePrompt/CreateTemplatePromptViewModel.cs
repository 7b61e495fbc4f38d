/*
 * Backs the create-template prompt with two commands that can always run. Each command records in
 * ActionTaken which button was pressed, then raises RequestClose so the hosting window closes.
 * ActionTaken starts as Cancel, so a window closed without either button still reads as a cancel.
 * IsChecked and IsEnabled raise a change notice on every set, including one that does not change
 * the value.
 */
using System;
using System.Windows.Input;

using Unity;

using Common.Interfaces;
using Common.ViewModelInfrastructure;

namespace GalveRia.CreateTemplatePrompt
{
    public class CreateTemplatePromptViewModel : ViewModel
    {
        public enum ButtonClicked { Cancel, CreateTemplate}

        #region Fields

        private IUnityContainer _container;

        private bool _isChecked;
        private bool _isEnabled;

        #endregion

        #region Events

        public event EventHandler<EventArgs> RequestClose;

        #endregion

        #region Properties

        public ButtonClicked ActionTaken { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        [Dependency]
        public GenericILog<CreateTemplatePromptViewModel> Logger { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand CreateTemplateCommand { get; set; }
        #endregion
        #region Constructor

        public CreateTemplatePromptViewModel(IUnityContainer container)
        {
            _container = container;

            _isChecked = false;
            _isEnabled = true;
            // This default stays unless ExecuteCreateTemplate runs.
            ActionTaken = ButtonClicked.Cancel;

            CancelCommand = new DelegateCommand(ExecuteCancel, CanExecuteCancel);
            CreateTemplateCommand = new DelegateCommand(ExecuteCreateTemplate, CanExecuteCreateTemplate);
        }

        #endregion

        #region Methods

        public bool CanExecuteCancel(object parameter)
        {
            return true;
        }

        public void ExecuteCancel(object parameter)
        {
            ActionTaken = ButtonClicked.Cancel;

            // The Raise helper invokes the event only when a handler is attached, so cancelling
            // with no subscriber does nothing.
            Kent.Boogaart.HelperTrinity.Extensions.EventHelperExtensions.Raise(RequestClose, this, new EventArgs());
        }
        public bool CanExecuteCreateTemplate(object parameter)
        {
            return true;
        }
        public void ExecuteCreateTemplate(object parameter)
        {
            // Cleared before the close request, so bindings on IsEnabled already see false while
            // the window closes; nothing here sets it back to true.
            IsEnabled = false;
            // Set before the event is raised, so a handler that reads ActionTaken while closing
            // sees CreateTemplate.
            ActionTaken = ButtonClicked.CreateTemplate;
            Kent.Boogaart.HelperTrinity.Extensions.EventHelperExtensions.Raise(RequestClose, this, new EventArgs());
        }
        #endregion
    }
}
