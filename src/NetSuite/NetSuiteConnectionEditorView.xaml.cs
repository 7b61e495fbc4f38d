using NetSuite.Properties;
using System.Windows.Controls;

namespace NetSuite
{
    /// <summary>
    /// Interaction logic for NetSuiteConnectionEditorView.xaml
    /// </summary>
    public partial class NetSuiteConnectionEditorView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NetSuiteConnectionEditorView" /> class.
        /// </summary>
        public NetSuiteConnectionEditorView()
        {
            // Loads the controls declared in the XAML; the view has no logic beyond what the
            // markup binds.
            InitializeComponent();
        }

        #endregion
    }
}
