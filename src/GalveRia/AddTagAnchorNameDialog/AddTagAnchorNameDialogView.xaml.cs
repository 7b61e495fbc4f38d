using System.Windows;
using System.Windows.Controls;
using Common.Interaction;

namespace GalveRia.AddTagAnchorNameDialog
{
    /// <summary>
    /// Interaction logic for AddTagAnchorNameDialogView.xaml
    /// </summary>
    internal sealed partial class AddTagAnchorNameDialogView 
    {
        #region  Constructors.... 

        /// <summary>
        /// Constructs a new instance of the <see cref="AddTagAnchorNameDialogView"/> class.
        /// </summary>
        public AddTagAnchorNameDialogView()
        {
            // Markup only; all of the dialog's behaviour is declared in XAML.
            InitializeComponent();
        } 
        #endregion 
    }
}
