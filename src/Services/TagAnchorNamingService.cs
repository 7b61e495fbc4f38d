/*
 * Builds display names for tag anchors of an IRatDocument. DPM documents are named from their
 * table cells or the first tag's primary display value; other documents combine a "P" position,
 * the period short code and the anchor's own name or its first tag's full name, optionally
 * prefixed with the full name of the anchor's segment item. The public methods build on each
 * other: the full name wraps the plain name, and the short name falls back to the suggested name.
 */
using System.Linq;
using Common.Extensions;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Taxonomy;
using SuccincT.Options;
using Strings = Services.Properties.Resources;

namespace Services
{
    internal sealed class TagAnchorNamingService : ITagAnchorNamingService
    {
        private readonly ITaxonomyTagNameService _taxonomyTagNameService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;

        public TagAnchorNamingService(ITaxonomyTagNameService taxonomyTagNameService, IRaSegmentHierarchyService segmentHierarchyService)
        {
            Ensure.That(taxonomyTagNameService, nameof(taxonomyTagNameService)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();

            _taxonomyTagNameService = taxonomyTagNameService;
            _segmentHierarchyService = segmentHierarchyService;
        }

        public string GetTagAnchorShortName(ITagAnchor tagAnchor, IRatDocument document)
        {
            // For non-DPM anchors an explicitly set Name wins, otherwise the suggested name is
            // used; DPM anchors use only the first tag's display value, or empty text when there
            // is none.
            return document.IsDPMDocument
                ? TryGetTagAnchorNameBasedOnFirstTag(document, tagAnchor) ?? string.Empty
                : tagAnchor.Name.OrValue(GetTagAnchorSuggestedName(tagAnchor, document));
        }

        public string GetTagAnchorName(string tagAnchorId, IRatDocument document)
        {
            Ensure.That(tagAnchorId, nameof(tagAnchorId)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            if (document.IsDPMDocument)
            {
                // DPM anchors are looked up as table cells by anchor reference; an unknown
                // reference gives an empty name.
                ITableDataCellItem cell = document.TableCells.GetCellByAnchorRef(tagAnchorId);
                return GetFullTableCellName(document, cell);
            }

            // Parts are joined with spaces and blank ones dropped, e.g. position 3, period "FY"
            // and name "Revenue" give "P3 FY Revenue", while a missing period gives "P3 Revenue";
            // an unknown id returns a resource string instead.
            return GetTagAnchor(document, tagAnchorId)
                .MatchResult(ta => CombineTagAnchorNameParts(
                        GetPosition(ta), GetPeriodShortCode(document, ta), ta.Name.OrValue(GetTagFullName(document, ta))),
                    Strings.TagAnchorNamingServiceTagAnchorWasNotFound);
        }

        public string GetTagAnchorFullName(string tagAnchorId, IRatDocument document)
        {
            // Adds the segment prefix to the plain name, e.g. "Segment A - P3 FY Revenue"; when
            // the anchor is not found the plain name is returned unchanged.
            return GetTagAnchorNameTakingIntoAccountSegmentItem(document, tagAnchorId, GetTagAnchorName(tagAnchorId, document));
        }
        
        public string GetTagAnchorSuggestedName(ITagAnchor tagAnchor, IRatDocument document)
        {
            if (document.IsDPMDocument)
            {
                return string.Empty;
            }

            // Without a usable first tag the suggestion is the position, prefixed by the segment
            // item name when the anchor is found, e.g. "Segment A - P3".
            return TryGetTagAnchorNameBasedOnFirstTag(document, tagAnchor) ??
                   GetTagAnchorNameTakingIntoAccountSegmentItem(document, tagAnchor.Id, GetPosition(tagAnchor));
        }

        private string GetTagAnchorNameTakingIntoAccountSegmentItem(IRatDocument document, string tagAnchorId, string tagAnchorName)
        {
            return document.IsDPMDocument
                ? tagAnchorName
                : GetTagAnchorSegmentItemFullName(document, tagAnchorId).MatchResult(sifn => sifn + " - " + tagAnchorName,
                    tagAnchorName);
        }
       
        private static string GetFullTableCellName(ITablesContainer document, ITableDataCellItem cell)
        {
            if (cell == null)
            {
                return string.Empty;
            }

            string tableCode = document.TableReferences.TryFindById(cell.TableReferenceId).TableCode;
            return tableCode + " " + cell.Position;
        }
        
        private static SuccincT.Options.Option<ITagAnchor> GetTagAnchor(IRatDocument document, string tagAnchorId) =>
            document.TagAnchors.TryFind(tagAnchorId).ToOption();

        private static string CombineTagAnchorNameParts(params string[] nameParts)
        {
            return string.Join(" ", nameParts.Where(s => !string.IsNullOrWhiteSpace(s)));
        }

        private static string GetPosition(ITagAnchor tagAnchor)
        {
            return "P" + tagAnchor.Position;
        }
        
        private static string GetPeriodShortCode(IRatDocument document, ITagAnchor tagAnchor)
        {
            // An anchor whose context period is not in the document contributes no period part.
            XbrlPeriod tagAnchorPeriod = document.Periods.FirstOrDefault(p => p.Id == tagAnchor.Data.TaggingContext.PeriodId);
            if (tagAnchorPeriod == null)
            {
                return string.Empty;
            }

            return tagAnchorPeriod.ShortCode;
        }

        private string GetTagFullName(IRatDocument document, ITagAnchor tagAnchor)
        {
            IXbrlTag firstTag = TryGetFirstTag(document, tagAnchor);
            if (firstTag == null)
            {
                return string.Empty;
            }

            return _taxonomyTagNameService.GetTagFullName(firstTag, document);
        }

        private string TryGetTagAnchorNameBasedOnFirstTag(IRatDocument document, ITagAnchor tagAnchor)
        {
            IXbrlTag firstTag = TryGetFirstTag(document, tagAnchor);
            if (firstTag == null)
            {
                return null;
            }

            return _taxonomyTagNameService.GetPrimaryTagDisplayValue(firstTag.Id, document);
        }

        private static IXbrlTag TryGetFirstTag(IRatDocument document, ITagAnchor tagAnchor)
        {
            // Only the first tag id counts; an anchor with no tags yields null, which callers turn
            // into empty text or a fallback name.
            string firstTagId = tagAnchor.Tags.FirstOrDefault();
            if (firstTagId == null)
            {
                return null;
            }

            return document.XbrlTags.Find(firstTagId);
        }
        
        private SuccincT.Options.Option<string> GetTagAnchorSegmentItemFullName(IRatDocument document, string tagAnchorId)
        {
            return GetTagAnchor(document, tagAnchorId).FastMap(ta => _segmentHierarchyService.Execute(new GetSegmentItemFullNameQuery(
                document.Id, GetSegmentId(document, ta))));
        }

        private static System.Guid GetSegmentId(IDocumentSegmentsContainer document, ITagAnchor tagAnchor)
        {
            // With exactly one segment in the document its id is used whatever the anchor stores;
            // otherwise the anchor's own segment id selects the segment item.
            return document.DocumentSegments.GetAllSegments().Count == 1
                ? document.DocumentSegments.GetAllSegments().Single().SegmentId
                : tagAnchor.DocumentSegmentId;
        }
    }
}
