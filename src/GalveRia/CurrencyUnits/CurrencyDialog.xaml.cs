using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EnsureThat;

namespace GalveRia.CurrencyUnits {
  /// <summary>
  /// Interaction logic for CurrencyDialog.xaml
  /// </summary>
  public partial class CurrencyDialog : Window {

    #region Public properties

    /// <summary>
    /// The view model for the currency window.
    /// </summary>
    public CurrencyViewModel CurrencyViewModel {
      get {
        return (CurrencyViewModel)this.GetValue(CurrencyViewModelProperty);
      }
      set {
        this.SetValue(CurrencyViewModelProperty, value);
      }
    }

    /// <summary>
    /// Dependency property for <see cref="CurrencyViewModel"/>.
    /// </summary>
    public static readonly DependencyProperty CurrencyViewModelProperty =
      DependencyProperty.Register("CurrencyViewModel",
                                  typeof(CurrencyViewModel),
                                  typeof(CurrencyDialog));
    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    public CurrencyDialog() {
      InitializeComponent();
    }

    /// <summary>
    /// Constructor with view model.
    /// </summary>
    /// <param name="currencyViewModel">The view model for the window.</param>
    public CurrencyDialog(CurrencyViewModel currencyViewModel)
      : this() {
      // The handlers attached below subscribe on this instance, so it must exist.
      Ensure.That(currencyViewModel, nameof(currencyViewModel)).IsNotNull();

      // The XAML binding by element name passes this value to CurrencyView as its DataContext.
      this.CurrencyViewModel = currencyViewModel;
      AttachHandlers();
    }

    /// <summary>
    /// Attach event handlers to view model properties.
    /// </summary>
    private void AttachHandlers() {
      // A weak subscription keeps the view model from holding the dialog alive. The event is
      // looked up by name, so renaming RequestClose breaks this only at run time.
      WeakEventManager<CurrencyViewModel, EventArgs>
        .AddHandler(this.CurrencyViewModel, "RequestClose",
                    CurrencyViewModel_RequestClose);
    }


    /// <summary>
    /// Closes the dialog when the view model raises RequestClose.
    /// </summary>
    internal void CurrencyViewModel_RequestClose(object sender, EventArgs e) {
      this.Close();
    }

    /// <summary>
    /// Handles preview key up on the window.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private void Window_PreviewKeyUp(object sender, KeyEventArgs e) {
      // Preview events tunnel, so this runs before CurrencyView's own key handler.
      var window = DataContext as Window;
      if (e.Key == Key.Escape) {
        CurrencyViewModel.CancelCommand.Execute(null);
        window?.Close();
      }
    }

  }
}
