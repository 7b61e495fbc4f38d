namespace Bookmarks.Views
{
    using ViewModels;

    /// <summary>
    /// Interaction logic for ManageBookmarksDialogView.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "This is a view.")]
    internal sealed partial class ManageBookmarksDialogView
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageBookmarksDialogView"/> class.
        /// </summary>
        public ManageBookmarksDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageBookmarksDialogView"/> class.
        /// </summary>
        public ManageBookmarksDialogView(ManageBookmarksDialogViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }

        #endregion
    }
}
