/*
 * Builds the view's XAML components; the second constructor then rejects a null view model and
 * sets it as the DataContext for binding.
 */
using System.Windows;
using System.Windows.Controls;
using EnsureThat;

namespace GalveRia.Options
{
    internal partial class ManageStylesheetView
    {
        public ManageStylesheetView()
        {
            InitializeComponent();
        }

        public ManageStylesheetView(IManageStylesheetViewModel viewModel)
            : this()
        {
            Ensure.That(viewModel, "viewModel").IsNotNull();

            DataContext = viewModel;
        }
    }
}
