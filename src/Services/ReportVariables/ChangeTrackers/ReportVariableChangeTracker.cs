/*
 * Raises a ReportVariablesChangedEvent through DomainEvents whenever a tracked report variable
 * reports a property change, unless the settings say change tracking is suppressed.
 */
using System.ComponentModel;
using Common.Events;
using Common.Extensions;
using Data;
using EnsureThat;
using Services.Contracts.Events;

namespace Services.ReportVariables.ChangeTrackers
{
    internal sealed class ReportVariableChangeTracker : GenericChangeTrackerBase<IReportVariable>, IReportVariableChangeTracker
    {
        private readonly IReportVariablesChangeTrackingSettings _changeTrackingSettings;

        public ReportVariableChangeTracker(IReportVariablesChangeTrackingSettings changeTrackingSettings)
        {
            Ensure.That(changeTrackingSettings, "changeTrackingSettings").IsNotNull();

            _changeTrackingSettings = changeTrackingSettings;
        }

        protected override void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The suppression flag is read on every change, so toggling it takes effect at once
            // without re-subscribing.
            if (!_changeTrackingSettings.IsChangeTrackingSuppressed)
            {
                DomainEvents.Raise(new ReportVariablesChangedEvent(((IReportVariable)sender).Yield()));
            }
        }
    }
}
