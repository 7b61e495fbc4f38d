/*
 * Window that shows an auto-fit prompt for the view model passed to its constructor and closes
 * itself when that view model raises RequestClose. The view model is kept in a dependency property
 * so the XAML can bind to it. The close request is subscribed through WeakEventManager, so the
 * view model's event does not keep the window alive.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;

namespace GalveRia.AutoFitPrompt
{
    /// <summary>
    /// Interaction logic for AutoFitPromptDialog.xaml
    /// </summary>
    public partial class AutoFitPromptDialog : Window
    {
        #region DEPENDENCY PROPERTIES
        /// <summary>
        /// Registered without metadata, so the default value is null until a view model is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty AutoFitPromptViewModelProperty = DependencyProperty.Register("AutoFitPromptViewModel", typeof(AutoFitPromptViewModel), typeof(AutoFitPromptDialog));

        public AutoFitPromptViewModel AutoFitPromptViewModel
        {
            get { return (AutoFitPromptViewModel)GetValue(AutoFitPromptViewModelProperty); }
            set { SetValue(AutoFitPromptViewModelProperty, value); }
        }

        #endregion

        #region INITIALIZATION
        /// <summary>
        /// Used on its own, this constructor attaches no close handler, so the window then only
        /// closes by other means.
        /// </summary>
        public AutoFitPromptDialog()
        {
            InitializeComponent();
        }

        public AutoFitPromptDialog(AutoFitPromptViewModel autoFitPromptViewModel)
            : this()
        {
            Ensure.That(autoFitPromptViewModel, "autoFitPromptViewModel").IsNotNull();

            AutoFitPromptViewModel = autoFitPromptViewModel;
            AttachHandlers();
        }


        #endregion

        #region METHODS

        private void AttachHandlers()
        {
            // The event is looked up by the name given here, so renaming the view model's event
            // needs the same change in this string.
            WeakEventManager<AutoFitPromptViewModel, EventArgs>.AddHandler(AutoFitPromptViewModel, "RequestClose", AutoFitPromptViewModel_RequestClose);
        }

        internal void AutoFitPromptViewModel_RequestClose(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
    }
}
