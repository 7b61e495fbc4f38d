/*
 * Hosts the reporting period view model in a dialog window: the constructor that takes a view
 * model rejects null, stores it in a dependency property for binding and subscribes to its
 * RequestClose event. When the view model raises that event, its Value becomes DialogResult and
 * the window closes. The parameterless constructor attaches no handler, so a dialog built that way
 * never closes itself in response to the view model.
 */
using Data;
using System.Windows;
using EnsureThat;
namespace GalveRia.ReportingPeriodDialog
{
    /// <summary>
    /// Interaction logic for ReportingPeriodDialog.xaml
    /// </summary>
    public partial class ReportingPeriodDialog : Window
    {
        public static readonly DependencyProperty ReportingPeriodViewModelProperty = DependencyProperty.Register(nameof(ReportingPeriodViewModel), typeof(ReportingPeriodViewModel), typeof(ReportingPeriodDialog));

        public ReportingPeriodViewModel ReportingPeriodViewModel
        {
            get => (ReportingPeriodViewModel)GetValue(ReportingPeriodViewModelProperty);
            set => SetValue(ReportingPeriodViewModelProperty, value);
        }

        public ReportingPeriodDialog()
        {
            InitializeComponent();
        }

        public ReportingPeriodDialog(ReportingPeriodViewModel reportingPeriodViewModel) : this()
        {
            Ensure.That(reportingPeriodViewModel, nameof(reportingPeriodViewModel)).IsNotNull();

            ReportingPeriodViewModel = reportingPeriodViewModel;

            AttachHandlers();
        }

        private void AttachHandlers()
        {
            // The weak subscription lets the view model hold this handler without keeping the
            // window alive.
            WeakEventManager<ReportingPeriodViewModel, RequestCloseEventArgs>.AddHandler(ReportingPeriodViewModel, nameof(ReportingPeriodViewModel.RequestClose), ReportingPeriodViewModel_RequestClose);
        }

        internal void ReportingPeriodViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // For a window opened with ShowDialog, this value is what ShowDialog returns to the
            // caller.
            this.DialogResult = e.Value;
            this.Close();
        }
    }
}
