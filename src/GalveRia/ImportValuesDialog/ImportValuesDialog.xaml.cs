/*
 * A dialog asking whether an import should update only manual tags. The view model holds that flag
 * with change notification, plus OK and Cancel commands that raise RequestClose with true or
 * false. The dialog subscribes weakly to RequestClose, sets DialogResult from it and closes. After
 * ShowDialog returns true, the caller reads UpdateManualTagsOnly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Data;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Common.ViewModelInfrastructure;
using Telerik.Windows.Controls;

namespace GalveRia.ImportValuesDialog
{
    public partial class ImportValuesDialog
    {
        public static readonly DependencyProperty ImportValuesViewModelProperty = DependencyProperty.Register("ImportValuesViewModel", typeof(ImportValuesViewModel), typeof(ImportValuesDialog));
        public ImportValuesViewModel ImportValuesViewModel
        {
            get { return (ImportValuesViewModel)GetValue(ImportValuesViewModelProperty); }
            set { SetValue(ImportValuesViewModelProperty, value); }
        }

        public ImportValuesDialog()
        {
            InitializeComponent();
        }

        public ImportValuesDialog(ImportValuesViewModel importValuesViewModel) : this()
        {
            // A null view model throws. InitializeComponent has already run through this().
            Ensure.That(importValuesViewModel, "importValuesViewModel").IsNotNull();
            this.ImportValuesViewModel = importValuesViewModel;
            AttachHandlers();
        }
        
        private void AttachHandlers()
        {
            // Weak, so the view model does not keep the dialog alive.
            WeakEventManager<ImportValuesViewModel, RequestCloseEventArgs>.AddHandler(this.ImportValuesViewModel, "RequestClose", ImportValuesViewModel_RequestClose);
        }

        private void ImportValuesViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // Setting DialogResult only works when the window was shown with ShowDialog.
            this.DialogResult = e.Value;
            this.Close();
        }
    }

    public class ImportValuesViewModel : ViewModel
    {
        
        public ICommand OKCommand { get; private set; }
        private void ExecuteOKCommand(object parameter)
        {
            this.OnRequestClose(true);
        }

        public ICommand CancelCommand { get; private set; }
        private void ExecuteCancelCommand(object parameter)
        {
            this.OnRequestClose(false);
        }

        #region I/O Properties
        /// <summary>
        /// Defaults to false until the user or caller sets it.
        /// </summary>
        bool _updateManualTagsOnly;
        public bool UpdateManualTagsOnly
        {
            get { return _updateManualTagsOnly; }
            // The change notification lets a bound check box follow changes made from code.
            set { _updateManualTagsOnly = value; OnPropertyChanged("UpdateManualTagsOnly"); }
        }
        #endregion

        #region RequestClose event
        public event EventHandler<RequestCloseEventArgs> RequestClose;

        private void OnRequestClose(bool dialogResult)
        {
            RequestClose.Raise(this, new RequestCloseEventArgs() { Value = dialogResult });
        }
        #endregion

        /// <summary>
        /// The two commands differ only in the result they pass to RequestClose. Neither has a
        /// condition, so both are always available.
        /// </summary>
        public ImportValuesViewModel(Unity.IUnityContainer container)
        {
            this.OKCommand = new Common.ViewModelInfrastructure.DelegateCommand(this.ExecuteOKCommand);
            this.CancelCommand = new Common.ViewModelInfrastructure.DelegateCommand(this.ExecuteCancelCommand);
        }
    }
}
