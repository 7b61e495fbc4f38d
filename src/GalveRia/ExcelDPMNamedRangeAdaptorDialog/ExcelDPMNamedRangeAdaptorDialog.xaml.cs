/*
 * Hosts an ExcelDPMNamedRangeAdaptorViewModel in a modal window and closes the window, with the
 * view model's chosen result, when the view model raises RequestClose.
 */
using System.Windows;
using EnsureThat;

namespace GalveRia.ExcelDPMNamedRangeAdaptorDialog
{
  /// <summary>
  /// Interaction logic for ExcelDPMNamedRangeAdaptorDialog.xaml
  /// </summary>
  public partial class ExcelDPMNamedRangeAdaptorDialog : Window
  {
    /// <summary>
    /// Registered without metadata, so the property is null until the view-model constructor sets
    /// it.
    /// </summary>
    public static readonly DependencyProperty ExcelDPMNamedRangeAdaptorViewModelProperty = DependencyProperty.Register("ExcelDPMNamedRangeAdaptorViewModel", typeof(ExcelDPMNamedRangeAdaptorViewModel), typeof(ExcelDPMNamedRangeAdaptorDialog));
    
    /// <summary>
    /// Leaves the view model unset and attaches no RequestClose handler.
    /// </summary>
    public ExcelDPMNamedRangeAdaptorDialog()
    {
      InitializeComponent();
    }

    public ExcelDPMNamedRangeAdaptorDialog(ExcelDPMNamedRangeAdaptorViewModel excelDPMNamedRangeAdaptorViewModel) : this()
    {
      // A null view model is rejected here, before anything is stored or subscribed.
      EnsureThat.Ensure.That(excelDPMNamedRangeAdaptorViewModel, nameof(excelDPMNamedRangeAdaptorViewModel)).IsNotNull();

      this.ExcelDPMNamedRangeAdaptorViewModel = excelDPMNamedRangeAdaptorViewModel;
      this.AttachHandlers();
    }

    private void AttachHandlers()
    {
      // The weak subscription lets the view model raise RequestClose without holding a strong
      // reference to this window.
      WeakEventManager<ExcelDPMNamedRangeAdaptorViewModel, Data.RequestCloseEventArgs>.AddHandler(this.ExcelDPMNamedRangeAdaptorViewModel, "RequestClose", this.ExcelDPMNamedRangeAdaptorViewModel_RequestClose);
    }

    internal void ExcelDPMNamedRangeAdaptorViewModel_RequestClose(object sender, Data.RequestCloseEventArgs e)
    {
      // Setting DialogResult requires the window to have been opened with ShowDialog; its value
      // becomes the ShowDialog return value.
      this.DialogResult = e.Value;
      this.Close();
    }

    public ExcelDPMNamedRangeAdaptorViewModel ExcelDPMNamedRangeAdaptorViewModel
    {
      get
      {
        return (ExcelDPMNamedRangeAdaptorViewModel)GetValue(ExcelDPMNamedRangeAdaptorViewModelProperty);
      }
      set
      {
        SetValue(ExcelDPMNamedRangeAdaptorViewModelProperty, value);
      }
    }
  }
}
