/*
 * Hosts an organisation view model in a window and keeps the window open while that model is
 * editing or adding. The constructor that takes a view model checks it, stores it in the
 * OrganisationViewModel dependency property, calls Initialise on it, then subscribes weakly to its
 * RequestClose event, which closes the window. Escape closes the window only outside edit and add
 * mode. The Closing handler cancels any close while either mode is on, including a close asked for
 * through RequestClose.
 */
using System;
using System.Windows;
using System.Windows.Input;
using EnsureThat;

namespace GalveRia.OrganisationDialog
{
    /// <summary>
    /// Interaction logic for OrganisationDialog.xaml
    /// </summary>
    public partial class OrganisationDialog : Window
    {
        public static readonly DependencyProperty OrganisationViewModelProperty = DependencyProperty.Register(
                                           "OrganisationViewModel", typeof(OrganisationViewModel), typeof(OrganisationDialog));

        public OrganisationViewModel OrganisationViewModel
        {
            get { return (OrganisationViewModel)GetValue(OrganisationViewModelProperty); }
            set
            {
                SetValue(OrganisationViewModelProperty, value);
            }
        }

        public OrganisationDialog()
        {
            InitializeComponent();
        }

        public OrganisationDialog(OrganisationViewModel organisationViewModel): this()
        {
            EnsureObjectExtensions.IsNotNull(Ensure.That(organisationViewModel, "organisationViewModel"));

            OrganisationViewModel = organisationViewModel;
            OrganisationViewModel.Initialise();
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // WeakEventManager holds the window only weakly, so this subscription does not by
            // itself keep a closed dialog alive from the view model.
            WeakEventManager<OrganisationViewModel, EventArgs>.AddHandler(OrganisationViewModel, "RequestClose",
OrganisationViewModel_RequestClose);
        }

        internal void OrganisationViewModel_RequestClose(object sender, EventArgs e) { Close(); }


        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (!OrganisationViewModel.InEditMode && !OrganisationViewModel.InAddMode)
                {
                    Close();
                }

            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If in edit mode could cancel out 
            if (OrganisationViewModel != null)
            {
                // Cancelling here blocks the title-bar close and the RequestClose path alike until
                // the view model leaves the mode.
                if (OrganisationViewModel.InEditMode|| OrganisationViewModel.InAddMode)
                { e.Cancel = true; }

            }
        }
    }
}
