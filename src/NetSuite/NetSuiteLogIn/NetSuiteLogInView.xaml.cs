/*
 * Code-behind for the login control; its constructor only calls InitializeComponent, which loads
 * the control's XAML-defined content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace NetSuite.NetSuiteLogIn
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class NetSuiteLogInView : UserControl
    {
        public NetSuiteLogInView()
        {
            InitializeComponent();
        }
    }
}
