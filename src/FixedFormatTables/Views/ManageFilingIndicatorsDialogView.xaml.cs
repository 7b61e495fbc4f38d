/*
 * Code-behind for the dialog. The parameterless constructor loads the XAML, and the other
 * constructor then sets the view model as DataContext for bindings.
 */
using System.Windows.Controls;
using FixedFormatTables.ViewModels;

namespace FixedFormatTables.Views
{
    internal sealed partial class ManageFilingIndicatorsDialogView : UserControl
    {
        public ManageFilingIndicatorsDialogView()
        {
            InitializeComponent();
        }

        public ManageFilingIndicatorsDialogView(ManageFilingIndicatorsDialogViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
