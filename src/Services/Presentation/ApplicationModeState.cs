using global::Services.Presentation.Contracts;
using Common.ViewModelInfrastructure;

namespace Services.Presentation
{
    public sealed class ApplicationModeState : NotifyPropertyChanged, IApplicationModeState
    {
        private ApplicationMode _applicationMode;

        public void Initialize(bool isReportAutomation, bool isXBRLTagging)
        {
            // Exactly one flag set picks its single mode; both set or neither set falls through to
            // All.
            ApplicationMode =
                isReportAutomation && !isXBRLTagging ? ApplicationMode.ReportAutomation : 
                !isReportAutomation && isXBRLTagging ? ApplicationMode.XBRLTagging : ApplicationMode.All;
        }

        public ApplicationMode ApplicationMode
        {
            get { return _applicationMode; }
            // Private setter: only Initialize changes the mode, and SetValue raises the change
            // notification.
            private set { this.SetValue(ref _applicationMode, value); }
        }
    }
}
