/*
 * Maps each node of the document segment tree between the domain types and the serializable
 * RaSegment classes, field by field in both directions. Plain segments are converted here alone.
 * Folders and the root copy their own fields and then hand their children to the injected children
 * converter, passing individualChildConverter for each child, so recursion through the tree runs
 * through that pair. The shared item fields go through FromItem and ToItem. The root copies only
 * id, time stamp, name and order.
 */
using EnsureThat;
using Data.DocumentSegments;

namespace Services.Serialization.DocumentSegments
{
    /// <summary>
    /// Converts the document's segment tree to the serializable segment classes and back; the
    /// children of folders and of the root go through the children converter.
    /// </summary>
    internal sealed class RaSegmentSerializationConverter : IRaSegmentSerializationConverter
    {
        /// <summary>
        /// Required at construction and used only for the children of folders and the root.
        /// </summary>
        private readonly IRaSegmentChildrenConverter _childrenConverter;

        public RaSegmentSerializationConverter(IRaSegmentChildrenConverter childrenConverter)
        {
            Ensure.That(childrenConverter, nameof(childrenConverter)).IsNotNull();

            _childrenConverter = childrenConverter;
        }

        public RaSegment FromSegment(IRaSegment source)
        {
            // Item fields are copied first, then the segment-only fields. PageNumberSettings is
            // copied member by member into the object the new RaSegment already holds, so that
            // object must exist when RaSegment is created.
            var dest = FromItem(new RaSegment(), source);
            dest.TableOfContentsEntry = source.TableOfContentsEntry;
            dest.TableOfContentsEntryLevel = source.TableOfContentsEntryLevel;
            dest.SegmentType = source.SegmentType;
            dest.LinkToPreviousSectionHeader = source.LinkToPreviousSectionHeader;
            dest.LinkToPreviousSectionFooter = source.LinkToPreviousSectionFooter;
            dest.ShouldAllowSegmentContentToBeEditedInReports = source.ShouldAllowSegmentContentToBeEditedInReports;
            dest.ShouldCascadeSegmentChangesFromTemplateToReports = source.ShouldCascadeSegmentChangesFromTemplateToReports;
            dest.PageNumberSettings.ContinueFromPreviousSection = source.PageNumberSettings.ContinueFromPreviousSection;
            dest.PageNumberSettings.StartAt = source.PageNumberSettings.StartAt;
            return dest;
        }

        public RaSegmentFolder FromFolder(IRaSegmentFolder source, IRaSegmentSerializationConverter individualChildConverter)
        {
            var dest = FromItem(new RaSegmentFolder(), source);
            dest.SegmentFolderType = source.SegmentFolderType;
            // The folder's own fields are set before its children are added.
            _childrenConverter.FromContainer(dest, source, individualChildConverter);
            return dest;
        }

        public RaSegmentHierarchyRoot FromRoot(IRaSegmentHierarchyRoot source, IRaSegmentSerializationConverter individualChildConverter)
        {
            // Not passed through FromItem, so suppression rule and hidden flags are not copied for
            // the root.
            var dest = new RaSegmentHierarchyRoot { Id = source.Id, TimeStamp = source.TimeStamp, Name = source.Name, Order = source.Order };
            _childrenConverter.FromContainer(dest, source, individualChildConverter);
            return dest;
        }

        public IRaSegment ToSegment(RaSegment source)
        {
            // The domain segment takes its id through the constructor, which is why ToItem does
            // not set Id.
            var dest = ToItem(new Data.DocumentSegments.RaSegment(source.Id), source);
            dest.TableOfContentsEntry = source.TableOfContentsEntry;
            dest.TableOfContentsEntryLevel = source.TableOfContentsEntryLevel;
            dest.SegmentType = source.SegmentType;
            dest.LinkToPreviousSectionHeader = source.LinkToPreviousSectionHeader;
            dest.LinkToPreviousSectionFooter = source.LinkToPreviousSectionFooter;
            dest.ShouldAllowSegmentContentToBeEditedInReports = source.ShouldAllowSegmentContentToBeEditedInReports;
            dest.ShouldCascadeSegmentChangesFromTemplateToReports = source.ShouldCascadeSegmentChangesFromTemplateToReports;
            dest.PageNumberSettings.ContinueFromPreviousSection = source.PageNumberSettings.ContinueFromPreviousSection;
            dest.PageNumberSettings.StartAt = source.PageNumberSettings.StartAt;
            return dest;
        }

        public IRaSegmentFolder ToFolder(RaSegmentFolder source, IRaSegmentSerializationConverter individualChildConverter)
        {
            var dest = ToItem(new Data.DocumentSegments.RaSegmentFolder(source.Id), source);
            dest.SegmentFolderType = source.SegmentFolderType;
            // Children are converted after the folder exists, so they are attached to the already
            // built domain folder.
            _childrenConverter.ToContainer(dest, source, individualChildConverter);
            return dest;
        }

        public IRaSegmentHierarchyRoot ToRoot(RaSegmentHierarchyRoot source, IRaSegmentSerializationConverter individualChildConverter)
        {
            // Id goes through the constructor here as well. The other three fields are the only
            // ones the root carries across.
            var dest = new Data.DocumentSegments.RaSegmentHierarchyRoot(source.Id) { TimeStamp = source.TimeStamp, Name = source.Name, Order = source.Order };
            _childrenConverter.ToContainer(dest, source, individualChildConverter);
            return dest;
        }

        private static T FromItem<T>(T dest, IRaSegmentItem source) where T : RaSegmentItem
        {
            dest.Id = source.Id;
            dest.TimeStamp = source.TimeStamp;
            dest.Name = source.Name;
            dest.Order = source.Order;
            // A missing rule stores a null id.
            dest.SuppressionRuleId = source.SuppressionRule?.Id;
            dest.IsHidden = source.IsHidden;
            dest.ShouldBeIncludedInHiddenSection = source.ShouldBeIncludedInHiddenSection;
            return dest;
        }

        /// <summary>
        /// Only the rule's id is stored; the rule comes back with the default type.
        /// </summary>
        private static T ToItem<T>(T dest, RaSegmentItem source) where T : IRaSegmentItem
        {
            dest.TimeStamp = source.TimeStamp;
            dest.Name = source.Name;
            dest.Order = source.Order;
            // A null id gives no rule. Id 7 becomes a new SuppressionRule with id 7, a separate
            // object even when other segments name the same rule.
            dest.SuppressionRule = source.SuppressionRuleId.HasValue ? new SuppressionRule(source.SuppressionRuleId.Value, default(SuppressionRuleType)) : null;
            dest.IsHidden = source.IsHidden;
            dest.ShouldBeIncludedInHiddenSection = source.ShouldBeIncludedInHiddenSection;
            return dest;
        }
    }
}
