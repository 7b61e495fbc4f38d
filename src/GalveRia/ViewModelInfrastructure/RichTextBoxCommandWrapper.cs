/*
 * Wraps a Telerik rich text box command so it is enabled only under three conditions. The wrapped
 * command must be able to run, ApplicationMenuViewModel must have a current document, and, when a
 * license level was given, the licensing service must grant it. Both services are resolved from
 * the container at construction. CommandManager.RequerySuggested is forwarded as CanExecuteChanged
 * so WPF re-queries the wrapper whenever it re-evaluates commands. Execute hands the call straight
 * to the wrapped command.
 */
using Data;
using Unity;
using Services.Interfaces;
using System;
using System.Windows.Input;
using Telerik.Windows.Documents.RichTextBoxCommands;

namespace GalveRia.ViewModelInfrastructure
{
    /// <summary>
    /// This command wraps the RichTextBox command and prevents it from being executed in 
    /// case there is no document present (so that the code doesn't break) and
    /// makes sure it the command has the licensing level to execute it.
    /// This is geared towards RichTextBox commands.
    /// </summary>
    public class RichTextBoxCommandWrapper<T> : RichTextBoxCommandBase where T : RichTextBoxCommandBase
    {
        #region Fields

        private IUnityContainer _container;
        private ApplicationMenuViewModel _avm;
        private T _commandToWrap;
        private bool _canExecute;
        private LicenseType _requiredLicenseType;
        private ILicensingService _licenseService;
        private EventHandler _canExecutChangedEventHandler; 
        #endregion Fields

        #region Construction


        /// <summary>
        /// The base is given the wrapped command's AssociatedRichTextBox, so both act on the same
        /// editor.
        /// </summary>
        public RichTextBoxCommandWrapper(IUnityContainer container, T commandToWrap)
            : base(commandToWrap.AssociatedRichTextBox)
        {
            _container = container;
            _commandToWrap = commandToWrap;
            _avm = _container.Resolve<ApplicationMenuViewModel>();
            _licenseService = _container.Resolve<ILicensingService>();
            // CommandManager holds RequerySuggested handlers weakly. Keeping the delegate in a
            // field ties its lifetime to the wrapper, so the subscription keeps firing.
            _canExecutChangedEventHandler = (s, e) => CommandManager_RequerySuggested(s, e);
            CommandManager.RequerySuggested += _canExecutChangedEventHandler;

        }

        private void CommandManager_RequerySuggested(object sender, EventArgs e)
        {
            OnCanExecuteChanged();
        }

        /// <summary>
        /// The two-argument constructor leaves the required level at the enum's default. The
        /// license check is skipped only when the level equals LicenseType.NotSet.
        /// </summary>
        public RichTextBoxCommandWrapper(IUnityContainer container, T commandToWrap, LicenseType requiredLevelForExecute)
            : this(container, commandToWrap)
        {
            this._requiredLicenseType = requiredLevelForExecute;
        }
        #endregion Construction

        #region Protected Methods
        protected override bool CanExecuteOverride(object parameter)
        {
            if (_avm != null && _commandToWrap != null)
            {
                // The wrapped CanExecute is called on every query, even when no document is open.
                bool wrappedCanExecute = _commandToWrap.CanExecute(parameter);
                // With no current document the result is false, whatever the wrapped command
                // reports.
                _canExecute = _avm.CurrentDocument != null && wrappedCanExecute;
                if (this._requiredLicenseType != LicenseType.NotSet)
                {
                    _canExecute = _canExecute && _licenseService.CheckAccess(this._requiredLicenseType);
                }
            }
            else
            {
                // Without the menu view model or a wrapped command, the wrapper is always
                // disabled.
                _canExecute = false;
            }
            return _canExecute;
        }

        protected override void ExecuteOverride(object parameter)
        {
            // No checks are repeated here; the wrapper relies on CanExecute having gated the call.
            _commandToWrap.Execute(parameter);
        }
        #endregion Protected Methods
    }
}
