using Common.ViewModelInfrastructure;

namespace Data.ChangeTrackers
{
    /// <summary>
    /// The properties of a tag that notify their changes mark it as modified; HasUnitReference
    /// follows UnitReference and is left out.
    /// </summary>
    public sealed class XbrlTagDataChangeTracker : PropertyChangeTrackerBase<XbrlTagData>
    {
        public XbrlTagDataChangeTracker()
        {
            TrackProperty(tag => tag.TupleRef);
            TrackProperty(tag => tag.Data);
            TrackProperty(tag => tag.IsOverridden);
            TrackProperty(tag => tag.FootnoteId);
            TrackProperty(tag => tag.EntityReference);
            TrackProperty(tag => tag.PeriodReference);
            TrackProperty(tag => tag.UnitReference);
            TrackProperty(tag => tag.SegmentContent);
            TrackProperty(tag => tag.ScenarioContent);
            TrackProperty(tag => tag.UseReversedSignageConvention);
        }
    }
}
