using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.PeriodsPageViews
{
    /// <summary>
    /// Interaction logic for ReportDateView.xaml
    /// </summary>
    public partial class ReportDateView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDateView"/> class.
        /// </summary>
        public ReportDateView()
        {
            // Loads the XAML; the report date picker field is null until this call has run.
            this.InitializeComponent();
        }

        #endregion
    }
}
