/*
 * Fills a destination document with copies of the content held by a source document. Map first
 * sets the segment hierarchy and then appends each content collection. Most items pass through the
 * matching injected factory's Clone, some through a Clone extension, and bookmarks are appended
 * unchanged. It ends by calling SaveChanges on five of the collections. Nothing in the destination
 * is cleared first, so content already there stays beside the copies.
 */
#region Using Directives

using System.Linq;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

#endregion

namespace Data
{
    internal sealed class RatDocumentDeepCopyContentMapper : IRatDocumentDeepCopyContentMapper
    {
        #region Private Fields

        private readonly ITagAnchorFactory _tagAnchorFactory;
        private readonly IXbrlTagFactory _xbrlTagFactory;
        private readonly IXbrlTupleFactory _xbrlTupleFactory;
        private readonly IXbrlFootnoteFactory _xbrlFootnoteFactory;
        private readonly ITableDataCellItemFactory _tableDataCellItemFactory;
        private readonly IRaSegmentContentFactory _segmentContentFactory;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly ITypedDomainItemFactory _typedDomainItemFactory;
        private readonly IMappingTableFactory _mappingTableFactory;

        #endregion

        /// <summary>
        /// Every factory is required; EnsureThat throws for a null argument before any field is
        /// set.
        /// </summary>
        public RatDocumentDeepCopyContentMapper(
            ITagAnchorFactory tagAnchorFactory, 
            IXbrlTagFactory xbrlTagFactory,
            IXbrlTupleFactory xbrlTupleFactory,
            IXbrlFootnoteFactory xbrlFootnoteFactory,
            ITableDataCellItemFactory tableDataCellItemFactory,
            IRaSegmentContentFactory segmentContentFactory,
            ICustomValidationRuleFactory customValidationRuleFactory,
            ITypedDomainItemFactory typedDomainItemFactory,
            IMappingTableFactory mappingTableFactory)
        {
            #region Validation

            Ensure.That(tagAnchorFactory, "tagAnchorFactory").IsNotNull();
            Ensure.That(xbrlTagFactory, "xbrlTagFactory").IsNotNull();
            Ensure.That(xbrlTupleFactory, "xbrlTupleFactory").IsNotNull();
            Ensure.That(xbrlFootnoteFactory, "xbrlFootnoteFactory").IsNotNull();
            Ensure.That(tableDataCellItemFactory, "tableDataCellItemFactory").IsNotNull();
            Ensure.That(segmentContentFactory, "segmentContentFactory").IsNotNull();
            Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
            Ensure.That(typedDomainItemFactory, "typedDomainItemFactory").IsNotNull();
            Ensure.That(mappingTableFactory, "mappingTableFactory").IsNotNull();

            #endregion

            _tagAnchorFactory = tagAnchorFactory;
            _xbrlTagFactory = xbrlTagFactory;
            _xbrlTupleFactory = xbrlTupleFactory;
            _xbrlFootnoteFactory = xbrlFootnoteFactory;
            _tableDataCellItemFactory = tableDataCellItemFactory;
            _segmentContentFactory = segmentContentFactory;
            _customValidationRuleFactory = customValidationRuleFactory;
            _typedDomainItemFactory = typedDomainItemFactory;
            _mappingTableFactory = mappingTableFactory;
        }

        #region IRatDocumentMapper Implementation

        public void Map(IRatDocument source, IRatDocument destination)
        {
            #region Validation

            // Both checks run before anything is written, so a null argument leaves the
            // destination untouched.
            Ensure.That(source, "source").IsNotNull();
            Ensure.That(destination, "destination").IsNotNull();

            #endregion

            // The hierarchy is assigned as is, without a factory or Clone call.
            destination.DocumentSegments.SegmentHierarchy = source.DocumentSegments.SegmentHierarchy;

            destination.TableCells.AddRange(source.TableCells.Items.Select(_tableDataCellItemFactory.Clone));
                
            // Unlike the other factories, the anchor factory also receives the destination
            // document.
            destination.TagAnchors.AddRange(source.TagAnchors.Items.Select(a => _tagAnchorFactory.Clone(a, destination)));
            destination.XbrlTags.AddRange(source.XbrlTags.Items.Select(_xbrlTagFactory.Clone));
            destination.XbrlTuples.AddRange(source.XbrlTuples.Items.Select(_xbrlTupleFactory.Clone));
            destination.XbrlFootnotes.AddRange(source.XbrlFootnotes.Items.Select(_xbrlFootnoteFactory.Clone));

            destination.DocumentSegments.AddRange(source.DocumentSegments.GetAllSegments().Select(s => _segmentContentFactory.Clone(s)));

            // Taxonomy references here, and connections and table references below, are copied
            // with the Clone extension rather than an injected factory.
            destination.TaxonomyReferences.AddRange(source.TaxonomyReferences.GetAllTaxonomies().Clone());

            // Bookmark groups are appended as the source returns them, with no Clone call in this
            // method.
            destination.ContentBookmarks.AddRange(source.ContentBookmarks.GetAllBookmarksBySegmentId());
            destination.AnchorBookmarks.AddRange(source.AnchorBookmarks.GetAllBookmarksBySegmentId());

            // Suppression bookmarks are filled from two source views: the rule info keyed by
            // bookmark name, and the bookmarks grouped by segment.
            destination.SuppressionBookmarks.AddRange(source.SuppressionBookmarks.GetSuppressionRuleInfoByBookmarkName());
            destination.SuppressionBookmarks.AddRange(source.SuppressionBookmarks.GetAllBookmarksBySegmentId());

            destination.Connections.AddRange(source.Connections.Items.Clone());
            destination.MappingTables.AddRange(source.MappingTables.Items.Select(_mappingTableFactory.Clone));
            destination.CustomValidationRules.AddRange(source.CustomValidationRules.Items.Select(_customValidationRuleFactory.Clone));
            destination.TypedDomainItems.AddRange(source.TypedDomainItems.Items.Select(_typedDomainItemFactory.Clone));
            destination.TableReferences.AddRange(source.TableReferences.GetAllTableReferences().Clone());

            // Only these five collections are committed here, after every collection has been
            // filled; the remaining collections get no SaveChanges call from Map.
            destination.TableCells.SaveChanges();
            destination.TagAnchors.SaveChanges();
            destination.XbrlTags.SaveChanges();
            destination.XbrlTuples.SaveChanges();
            destination.XbrlFootnotes.SaveChanges();
        }

        #endregion
    }
}
