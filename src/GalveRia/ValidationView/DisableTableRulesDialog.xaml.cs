using Data;
using System.Windows;
using EnsureThat;

namespace GalveRia.ValidationView
{
    /// <summary>
    /// Interaction logic for DisableTableRulesDialog.xaml
    /// </summary>
    public partial class DisableTableRulesDialog : Window
    {
        #region Public Properties
        public DisableTableRulesViewModel DisableTableRulesViewModel
        {
            get { return (DisableTableRulesViewModel)GetValue(DisableTableRulesViewModelProperty); }
            set { SetValue(DisableTableRulesViewModelProperty, value); }
        }
        /// <summary>
        /// Registered as a dependency property so the content can bind to it through the ancestor
        /// Window.
        /// </summary>
        public static readonly DependencyProperty DisableTableRulesViewModelProperty =
            DependencyProperty.Register("DisableTableRulesViewModel", typeof(DisableTableRulesViewModel), typeof(DisableTableRulesDialog));
        #endregion

        #region Construction

        /// <summary>
        /// Cosntructor
        /// </summary>
        public DisableTableRulesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for this View
        /// </summary>
        /// <param name="disableTableRulesViewModel"></param>
        public DisableTableRulesDialog(DisableTableRulesViewModel disableTableRulesViewModel)
            : this()
        {
            // A view model must be supplied before the close handler is attached to it.
            Ensure.That(disableTableRulesViewModel, "disableTableRulesViewModel").IsNotNull();
            this.DisableTableRulesViewModel = disableTableRulesViewModel;
            AttachHandlers();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Subscribe to ViewModel events
        /// </summary>
        private void AttachHandlers()
        {
            // A weak subscription, so the view model does not keep the dialog in memory.
            WeakEventManager<DisableTableRulesViewModel, RequestCloseEventArgs>.AddHandler(
                this.DisableTableRulesViewModel,
                "RequestClose",
                DisableTableRulesViewModel_RequestClose);
        }

        /// <summary>
        /// Handle the close request from the ViewModel.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RequestCloseEventArgs"/> instance containing the event data.</param>
        internal void DisableTableRulesViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // The view model decides the result, so true or false both close the dialog and are
            // passed on to ShowDialog.
            this.DialogResult = e.Value;
            this.Close();
        }
        #endregion
    }
}
