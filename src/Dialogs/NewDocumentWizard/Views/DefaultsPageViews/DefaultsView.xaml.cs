using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.DefaultsPageViews
{
    /// <summary>
    /// Interaction logic for DefaultsView.xaml.
    /// </summary>
    public partial class DefaultsView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultsView"/> class.
        /// </summary>
        public DefaultsView()
        {
            // Loads the XAML; the currency and scale combo box fields are null until this call has
            // run.
            this.InitializeComponent();
        }

        #endregion
    }
}
