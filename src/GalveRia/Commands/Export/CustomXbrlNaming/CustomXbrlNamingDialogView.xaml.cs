/*
 * Code-behind for a WPF user control whose constructor loads the layout declared in its XAML
 * markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

using Telerik.Windows.Controls;

namespace GalveRia.Commands.Export.CustomXbrlNaming
{
    public partial class CustomXbrlNamingDialogView : UserControl
    {
        public CustomXbrlNamingDialogView()
        {
            InitializeComponent();
        }
    }
}
