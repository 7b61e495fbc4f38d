using System.Windows.Controls;

namespace GalveRia.NominateConnectionDialog
{
  /// <summary>
  /// Interaction logic for NominateConnectionView.xaml
  /// </summary>
  public partial class NominateConnectionView : UserControl
  {
    /// <summary>
    /// Designer and XAML entry point; it only loads the markup.
    /// </summary>
    public NominateConnectionView()
    {
      InitializeComponent();
    }
  }
}
