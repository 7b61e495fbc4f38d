/*
 * WPF user control whose visual content is defined in its paired XAML markup.
 */
namespace GalveRia.FormattedTables
{
  using System.Windows.Controls;

  public partial class FormattedTablesView : UserControl
  {
    public FormattedTablesView()
    {
      // Builds the XAML-defined content; named elements stay null until this call.
      this.InitializeComponent();
    }
  }
}
