/*
 * Code-behind for the table-selection user control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace GalveRia.GetSelectedDPMTables
{
    public partial class GetSelectedDPMTablesView : UserControl
    {
        public GetSelectedDPMTablesView()
        {
            InitializeComponent();
        }
    }
}
