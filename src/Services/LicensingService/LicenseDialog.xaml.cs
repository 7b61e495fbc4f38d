/*
 * A Telerik RadWindow that shows a LicenseViewModel. It closes when the view model raises
 * RequestClose and calls Initialise once the window has loaded. If the dialog closes while
 * NoLicenseSet is still true, it asks the view model to shut down the application.
 */
using System;
using System.Windows;
using Telerik.Windows.Controls;
using EnsureThat;

namespace Services.LicensingService
{
    /// <summary>
    /// Interaction logic for LicenseDialog.xaml
    /// </summary>
    public partial class LicenseDialog : RadWindow
    {
        #region Dependency Properties

        /// <summary>
        /// Registered with no metadata, so the value is null until the constructor or a binding
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty LicenseViewModelProperty =
            DependencyProperty.Register("LicenseViewModel", typeof(LicenseViewModel), typeof(LicenseDialog));

        public LicenseViewModel LicenseViewModel
        {
            get
            {
                return (LicenseViewModel)GetValue(LicenseViewModelProperty);
            }
            set
            {
                SetValue(LicenseViewModelProperty, value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves LicenseViewModel null and attaches no RequestClose handler.
        /// </summary>
        public LicenseDialog()
        {
            this.InitializeComponent();
        }

        public LicenseDialog(LicenseViewModel licenseViewModel)
            : this()
        {
            // EnsureThat throws an ArgumentNullException for a null view model, before any handler
            // is attached.
            Ensure.That(licenseViewModel, "licenseViewModel").IsNotNull();

            LicenseViewModel = licenseViewModel;

            AttachHandlers();
        }

        #endregion

        #region Methods

        private void AttachHandlers()
        {
            // A weak subscription keeps the view model's event from holding the dialog in memory.
            // Because the event is looked up by the string "RequestClose", renaming it fails at
            // runtime, not at compile time.
            WeakEventManager<LicenseViewModel, EventArgs>.AddHandler(LicenseViewModel, "RequestClose", LicenseViewModel_RequestClose);
        }

        #endregion

        #region Event Handlers

        private void LicenseViewModel_RequestClose(object sender, EventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // By this point the constructor has already set the view model, so Initialise can rely
            // on it.
            LicenseViewModel.Initialise();
        }

        /// <summary>
        /// This runs on every close, including one started by RequestClose. The null check covers a
        /// dialog built with the parameterless constructor.
        /// </summary>
        private void LicenseDialog_Window_PreviewClosed(object sender, WindowPreviewClosedEventArgs e)
        {
            if (LicenseViewModel != null && LicenseViewModel.NoLicenseSet)
            {
                LicenseViewModel.ShutDownTheApplication();
            }
        }

        #endregion

    }
}
