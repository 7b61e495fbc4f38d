using System.Windows.Controls;

namespace Dialogs.NewDocumentWizard.Views.PeriodsPageViews
{
    /// <summary>
    /// The frequency, period mode, comparative periods and the periods (PeriodViewModel rows) of ReportPeriodsViewModel.
    /// </summary>
    public partial class ReportPeriodsView : UserControl
    {
        public ReportPeriodsView()
        {
            InitializeComponent();
        }
    }
}
