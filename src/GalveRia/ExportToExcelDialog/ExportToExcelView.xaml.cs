/*
 * Code-behind that only loads the XAML-defined export view.
 */
namespace GalveRia.ExportToExcelDialog
{
    internal sealed partial class ExportToExcelView
    {
        public ExportToExcelView()
        {
            InitializeComponent();
        }
    }
}
