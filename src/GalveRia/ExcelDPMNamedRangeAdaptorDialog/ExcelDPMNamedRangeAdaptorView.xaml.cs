/*
 * Whenever the DataContext becomes an ExcelDPMNamedRangeAdaptorViewModel, hands that view model
 * the AvailableTablesListBox control so it can use the list box directly.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace GalveRia.ExcelDPMNamedRangeAdaptorDialog
{
  /// <summary>
  /// Interaction logic for ExcelDPMNamedRangeAdaptorView.xaml
  /// </summary>
  internal sealed partial class ExcelDPMNamedRangeAdaptorView : UserControl
  {
    public ExcelDPMNamedRangeAdaptorView()
    {
      InitializeComponent();
    }
    
    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var viewModel = this.DataContext as ExcelDPMNamedRangeAdaptorViewModel;
      if (viewModel != null)
        viewModel.ListBox = this.AvailableTablesListBox;
    }
  }
}
