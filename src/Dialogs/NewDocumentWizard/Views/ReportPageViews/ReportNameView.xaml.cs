using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.ReportPageViews
{
    /// <summary>
    /// Interaction logic for ReportNameView.xaml
    /// </summary>
    public partial class ReportNameView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportNameView"/> class.
        /// </summary>
        public ReportNameView()
        {
            // Loads the XAML; NewDocumentWizardViewReportNameTextBox is null until this call has
            // run.
            this.InitializeComponent();
        }

        #endregion
    }
}
