/*
 * Code-behind for the insert-hyperlink dialog. It loads its XAML content and, when given a view
 * model, sets it as the data context for bindings.
 */
namespace Bookmarks.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "This is a view.")]
    internal sealed partial class InsertHyperlinkDialogView : UserControl
    {
        public InsertHyperlinkDialogView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Calls the parameterless constructor first, so InitializeComponent runs before
        /// DataContext is assigned.
        /// </summary>
        public InsertHyperlinkDialogView(InsertHyperlinkDialogViewModel viewModel)
            : this()
        {
            this.DataContext = viewModel;
        }
    }
}
