/*
 * Code-behind for the reporting-type dialog window, which hosts a ReportingTypeViewModel held in a
 * dependency property. The constructor that takes the view model validates it, stores it,
 * initialises it and then subscribes to its RequestClose event through WeakEventManager. The event
 * source therefore does not keep the window alive. While the view model is in add or edit mode,
 * both the window's Closing handler and the Escape key keep the dialog open.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using EnsureThat;

namespace GalveRia.ReportingTypeDialog
{
    public partial class ReportingTypeDialog : Window
    {

        #region Construction

        public ReportingTypeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the XAML is loaded before the view
        /// model is assigned and initialised.
        /// </summary>
        public ReportingTypeDialog(
            ReportingTypeViewModel reportingTypeViewModel)
            : this()
        {
            // Throws at once on a null view model, so the later steps can dereference it.
            Ensure.That(reportingTypeViewModel, nameof(reportingTypeViewModel)).IsNotNull();

            ReportingTypeViewModel = reportingTypeViewModel;

            // Initialise runs before the handlers are attached, so any RequestClose raised during
            // it does not reach this window.
            ReportingTypeViewModel.Initialise();

            AttachHandlers();
        }


        #endregion // Construction

        #region Methods

        void AttachHandlers()
        {
            WeakEventManager<ReportingTypeViewModel, System.EventArgs>.AddHandler(ReportingTypeViewModel,
                nameof(ReportingTypeViewModel.RequestClose), ReportingTypeViewModel_RequestClose);
        }

        /// <summary>
        /// The view model is null when the window was built with the parameterless constructor, so
        /// closing is then never blocked.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ReportingTypeViewModel != null)
            {
                if (ReportingTypeViewModel.InEditMode || ReportingTypeViewModel.InAddMode)
                {
                    // Cancelling keeps the window open so an unfinished add or edit is not
                    // discarded by the close button.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Reached through the weak subscription whenever the view model asks to close. It goes
        /// through Close, so Window_Closing still applies its add/edit check.
        /// </summary>
        internal void ReportingTypeViewModel_RequestClose(object sender, System.EventArgs e)
        {
            Close();
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            //Allow ESC key to hide this window
            if (e.Key == Key.Escape)
            {
                var dataContext = DataContext as Window;

                // Escape does nothing while an add or edit is in progress, the same rule
                // Window_Closing applies.
                if (!ReportingTypeViewModel.InEditMode && !ReportingTypeViewModel.InAddMode)
                {
                    dataContext.Close();
                }
            }
        }

        #endregion // Methods

        #region Fields

        public static readonly DependencyProperty ReportingTypeViewModelProperty = DependencyProperty.Register("ReportingTypeViewModel", typeof(ReportingTypeViewModel), typeof(ReportingTypeDialog));

        #endregion // Fields

        #region Properties

        public ReportingTypeViewModel ReportingTypeViewModel
        {
            get { return (ReportingTypeViewModel)GetValue(ReportingTypeViewModelProperty); }
            set { SetValue(ReportingTypeViewModelProperty, value); }
        }

        #endregion // Properties
    }
}
