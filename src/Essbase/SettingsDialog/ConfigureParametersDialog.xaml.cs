/*
 * Code-behind for a WPF dialog whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Essbase.SettingsDialog
{
    /// <summary>
    /// Interaction logic for ConfigureParametersDialog.xaml
    /// </summary>
    internal partial class ConfigureParametersDialog 
    {
        public ConfigureParametersDialog()
        {
            this.InitializeComponent();
        }
    }
}
