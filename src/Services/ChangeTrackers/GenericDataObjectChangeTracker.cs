/*
 * Registers the GenericDataObject properties that the base change tracker watches, by passing one
 * property selector per property to TrackProperty. The set of watched properties is fixed when the
 * tracker is constructed. To have a new GenericDataObject property included, add a matching
 * TrackProperty call to the constructor.
 */
using Common.ViewModelInfrastructure;
using Data.Enums;
using Data.Interfaces;
using Services;

namespace Services.ChangeTrackers
{
    public class GenericDataObjectChangeTracker : PropertyChangeTrackerBase<GenericDataObject>
    {
        /// <summary>
        /// Registers twenty selectors covering the value, scales, rounding, formatting, the
        /// enablement flags and the configuration. These registrations run once for each tracker
        /// instance.
        /// </summary>
        public GenericDataObjectChangeTracker()
        {
            // set change tracking tracked properties
            TrackProperty(data => data.Value);
            TrackProperty(data => data.Type);
            TrackProperty(data => data.FormattedDisplayValue);
            TrackProperty(data => data.SourceScale);
            TrackProperty(data => data.DestinationScale);
            TrackProperty(data => data.RoundingAdjustment);
            TrackProperty(data => data.DisplayFormat);
            TrackProperty(data => data.AdaptorType);
            TrackProperty(data => data.ReverseValueSignage);
            TrackProperty(data => data.CaseType);
            TrackProperty(data => data.IsValueEnabled);
            TrackProperty(data => data.IsSourceScaleEnabled);
            TrackProperty(data => data.IsDestinationScaleEnabled);
            TrackProperty(data => data.IsSignificantDecimalsEnabled);
            TrackProperty(data => data.IsRoundingAdjustmentEnabled);
            TrackProperty(data => data.IsTransformationRuleEnabled);
            TrackProperty(data => data.LinkSourceAndDestinationScale);
            TrackProperty(data => data.SupportsConfiguration);
            TrackProperty(data => data.DoNotPrint);
            TrackProperty(data => data.Configuration);
        }
    }
}
