using System.Windows.Controls;

namespace Essbase.EssbaseLogInDialog
{
    public partial class EssbaseLogInView : UserControl
    {
        /// <summary>
        /// Code-behind only; the password box is not bound, so Password is filled elsewhere, if at
        /// all.
        /// </summary>
        public EssbaseLogInView()
        {
            InitializeComponent();
        }
    }
}
