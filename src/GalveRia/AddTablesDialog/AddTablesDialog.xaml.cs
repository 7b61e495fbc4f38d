namespace GalveRia.AddTablesDialog
{
    using System.Windows;
    using System.ComponentModel;
    using Data;
    using EnsureThat;

    /// <summary>
    /// Interaction logic for AddTablesDialog.xaml
    /// </summary>
    public partial class AddTablesDialog
    {
        /// <summary>
        /// The add tables view model property
        /// </summary>
        public static readonly DependencyProperty AddTablesViewModelProperty = DependencyProperty.Register(
            nameof(AddTablesViewModel), typeof(AddTablesViewModel), typeof(AddTablesDialog));

        /// <summary>
        /// Gets or sets the add tables view model.
        /// </summary>
        public AddTablesViewModel AddTablesViewModel
        {
            get => (AddTablesViewModel) GetValue(AddTablesViewModelProperty);
            set => SetValue(AddTablesViewModelProperty, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddTablesDialog"/> class.
        /// </summary>
        public AddTablesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddTablesDialog"/> class.
        /// </summary>
        /// <param name="addTablesViewModel">The add tables view model.</param>
        public AddTablesDialog(AddTablesViewModel addTablesViewModel) : this()
        {
            Ensure.That(addTablesViewModel, nameof(addTablesViewModel)).IsNotNull();

            AddTablesViewModel = addTablesViewModel;
            AttachHandlers();
        }

        /// <summary>
        /// Attaches the handlers.
        /// </summary>
        private void AttachHandlers()
        {
            // A weak subscription lets the view model outlive the window without holding the
            // closed dialog in memory.
            WeakEventManager<AddTablesViewModel, RequestCloseEventArgs>.AddHandler(AddTablesViewModel, "RequestClose", AddTablesViewModel_RequestClose);
        }

        /// <summary>
        /// Handles the RequestClose event of the AddTablesViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RequestCloseEventArgs"/> instance containing the event data.</param>
        internal void AddTablesViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and ShowDialog then
            // returns this value to the caller.
            DialogResult = e.Value;
            // Close still runs Window_Closing, so a close request while the view model is busy is
            // cancelled there too.
            Close();
        }

        /// <summary>
        /// Windows the closing.
        /// </summary>
        /// <param name="sender">The <see cref="object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Without a view model, or when it is not busy, the close goes ahead; only a busy view
            // model blocks it, and that covers the title-bar button as well as RequestClose.
            if (AddTablesViewModel == null || !AddTablesViewModel.IsBusy)
            {
                return;
            }

            e.Cancel = true;
        }
    }
}
