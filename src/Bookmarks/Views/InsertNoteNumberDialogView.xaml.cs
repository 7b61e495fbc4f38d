/*
 * Code-behind for the insert-note-number dialog. It loads its XAML content and, when given a view
 * model, sets it as the data context after checking it.
 */
namespace Bookmarks.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using EnsureThat;
    using ViewModels;

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "This is a view.")]
    internal sealed partial class InsertNoteNumberDialogView : UserControl
    {
        public InsertNoteNumberDialogView()
        {
            this.InitializeComponent();
        }

        public InsertNoteNumberDialogView(InsertNoteNumberDialogViewModel viewModel)
            : this()
        {
            // Unlike the parameterless constructor, this one rejects a null view model before
            // assigning it to DataContext.
            Ensure.That(viewModel).IsNotNull();

            this.DataContext = viewModel;
        }
    }
}
