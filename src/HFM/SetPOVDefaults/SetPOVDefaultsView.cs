/*
 * Code-behind for the user control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace HFM.SetPOVDefaults
{
  public partial class SetPOVDefaultsView : UserControl
  {
    public SetPOVDefaultsView()
    {
      this.InitializeComponent();
    }
  }
}
