using Common.ViewModelInfrastructure;

namespace Data
{
    /// <summary>
    /// The content is the only property whose change marks a footnote as modified.
    /// </summary>
    internal sealed class XbrlFootnoteChangeTracker : PropertyChangeTrackerBase<XbrlFootnote>
    {
        public XbrlFootnoteChangeTracker()
        {
            TrackProperty((XbrlFootnote footnote) => footnote.Content);
        }
    }
}
