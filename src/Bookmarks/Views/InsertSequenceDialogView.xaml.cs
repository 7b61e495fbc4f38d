namespace Bookmarks.Views
{
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// The sequence dialog that InsertSequenceCommand raises; written plain, as its view did not
    /// come with the part.
    /// </summary>
    internal sealed partial class InsertSequenceDialogView : UserControl
    {
        public InsertSequenceDialogView()
        {
            this.InitializeComponent();
        }

        public InsertSequenceDialogView(InsertSequenceDialogViewModel viewModel)
            : this()
        {
            this.DataContext = viewModel;
        }
    }
}
