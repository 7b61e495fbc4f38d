/*
 * Code-behind for the outline panel; the second constructor runs the parameterless one first, so
 * the XAML is loaded before the view model becomes the data context.
 */
namespace DocumentSegments.Views
{
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DocumentSegmentsOutlinePanelView.xaml.
    /// </summary>
    public sealed partial class DocumentSegmentsOutlinePanelView : UserControl
    {
        public DocumentSegmentsOutlinePanelView()
        {
            this.InitializeComponent();
        }

        public DocumentSegmentsOutlinePanelView(IRaSegmentHierarchyViewModel viewModel)
            : this()
        {
            this.DataContext = viewModel;
        }
    }
}
