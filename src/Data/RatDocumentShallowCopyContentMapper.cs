/*
 * Fills a destination RAT document from a source document. The segment hierarchy is assigned
 * directly, and each source collection's items are added to the matching destination collection.
 * No item is cloned in this method.
 */
using DataAdaptors.Common.Contracts;
using EnsureThat;

namespace Data
{
    internal sealed class RatDocumentShallowCopyContentMapper : IRatDocumentShallowCopyContentMapper
    {
        public void Map(IRatDocument source, IRatDocument destination)
        {
            // A null source or destination fails the Ensure check before anything is written.
            Ensure.That(source, nameof(source)).IsNotNull();
            Ensure.That(destination, nameof(destination)).IsNotNull();

            // The hierarchy is assigned before the segments are added below.
            destination.DocumentSegments.SegmentHierarchy = source.DocumentSegments.SegmentHierarchy;
            destination.TableCells.AddRange(source.TableCells.Items);
            destination.TagAnchors.AddRange(source.TagAnchors.Items);
            destination.XbrlTags.AddRange(source.XbrlTags.Items);
            destination.XbrlTuples.AddRange(source.XbrlTuples.Items);
            destination.XbrlFootnotes.AddRange(source.XbrlFootnotes.Items);
            destination.DocumentSegments.AddRange(source.DocumentSegments.GetAllSegments());
            destination.TaxonomyReferences.AddRange(source.TaxonomyReferences.GetAllTaxonomies());
            destination.SuppressionBookmarks.AddRange(source.SuppressionBookmarks.GetSuppressionRuleInfoByBookmarkName());
            destination.Connections.AddRange(source.Connections.Items);
            destination.MappingTables.AddRange(source.MappingTables.Items);
            destination.CustomValidationRules.AddRange(source.CustomValidationRules.Items);
            destination.TypedDomainItems.AddRange(source.TypedDomainItems.Items);
            destination.TableReferences.AddRange(source.TableReferences.GetAllTableReferences());
            // After all additions, SaveChanges is called on only six collections: table cells, tag
            // anchors, tags, tuples, footnotes and table references.
            destination.TableCells.SaveChanges();
            destination.TagAnchors.SaveChanges();
            destination.XbrlTags.SaveChanges();
            destination.XbrlTuples.SaveChanges();
            destination.XbrlFootnotes.SaveChanges();
            destination.TableReferences.SaveChanges();
        }
    }
}
