/*
 * Tracks eight segment properties with the flag true. The base constructor runs first, so Name and
 * Order are registered before these. They cover segment type, table-of-contents entry and level,
 * header and footer linking, report editing and cascading, and the suppression rule.
 */
using Data.DocumentSegments;

namespace DocumentSegments.ViewModels.ChangeTrackers
{
    internal sealed class RaSegmentChangeTracker : RaSegmentItemChangeTracker<RaSegmentViewModel>
    {
        public RaSegmentChangeTracker()
        {
            TrackProperty(segment => segment.SegmentType, true);
            TrackProperty(segment => segment.TableOfContentsEntry, true);
            TrackProperty(segment => segment.TableOfContentsEntryLevel, true);
            TrackProperty(segment => segment.LinkToPreviousSectionFooter, true);
            TrackProperty(segment => segment.LinkToPreviousSectionHeader, true);
            TrackProperty(segment => segment.ShouldAllowSegmentContentToBeEditedInReports, true);
            TrackProperty(segment => segment.ShouldCascadeSegmentChangesFromTemplateToReports, true);
            TrackProperty(segment => segment.SuppressionRuleId, true);
        }
    }
}
