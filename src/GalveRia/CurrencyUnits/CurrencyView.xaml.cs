/*
 * Hosts the currency user control and routes key releases in its grid to the view model bound as
 * DataContext: Escape runs its cancel command and Return runs its save command.
 */
namespace GalveRia.CurrencyUnits {
  /// <summary>
  /// Interaction logic for CurrencyView.xaml
  /// </summary>
  public partial class CurrencyView : System.Windows.Controls.UserControl {

    public CurrencyView() {
      InitializeComponent();

    }


    void dataGrid2_PreviewKeyUp(
      object sender, System.Windows.Input.KeyEventArgs e) {
      var currencyViewModel = DataContext as CurrencyViewModel;
      if (e.Key == System.Windows.Input.Key.Escape) {
        currencyViewModel.CancelCommand.Execute(null);
      }

      if (e.Key == System.Windows.Input.Key.Return) {
        currencyViewModel.SaveCommand.Execute(null);
      }
    }

  }
}
