/*
 * Builds the category tree offered to the expression editor: a "Report Variables" category first,
 * then either a tree of tables (for DPM documents) or a single tree of document segments (for
 * other documents). Leaf categories carry expression data for the tag anchors that belong to them,
 * fetched from the expression data service, and one anchor id can be left out of every leaf. The
 * tables path recursively walks the one root returned by the taxonomy service, while the segments
 * path recursively walks the current document's segment hierarchy in Order sequence. Each call
 * reads the current document again, so the result reflects whichever document is current at call
 * time.
 */
namespace Validation.Custom
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Extensions;
    using Data;
    using Data.Interfaces;
    using EnsureThat;
    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Taxonomy;
    using Telerik.Windows.Controls.Expressions;
    using Validation.Contracts.CustomValidation;
    using Validation.Contracts.ExpressionCalculator;

    internal sealed class CustomCategoriesService : ICustomCategoriesService
    {
        /// <summary>
        /// Display names for the two fixed top-level categories; the segments name replaces
        /// whatever name the hierarchy's root container has.
        /// </summary>
        private const string ReportVariablesItemsCategoryName = "Report Variables";
        private const string SegmentsItemsCategoryName = "Segments";
        private readonly IExpressionDataService _expressionDataService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ITablesDocumentEditor _tablesDocumentEditor;

        public CustomCategoriesService(
            IExpressionDataService expressionDataService,
            ICurrentDocumentService currentDocumentService,
            ITaxonomyService taxonomyService,
            ITablesDocumentEditor tablesDocumentEditor)
        {
            // Each dependency is checked here and throws on null, so the methods below use the
            // fields without further checks.
            Ensure.That(expressionDataService, nameof(expressionDataService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();

            _expressionDataService = expressionDataService;
            _currentDocumentService = currentDocumentService;
            _taxonomyService = taxonomyService;
            _tablesDocumentEditor = tablesDocumentEditor;
        }

        /// <summary>
        /// Any anchor whose id equals ignorableAnchorId is dropped from every leaf's data; with the
        /// default null, only anchors whose id is null would be dropped.
        /// </summary>
        public IReadOnlyCollection<EditorCategorySourceModel> GetDataObjectsCustomCategories(string ignorableAnchorId = null)
        {
            // The report variables category is always first in the result, because both branches
            // below append their categories after this one-element sequence.
            var reportVariablesDataBagEnumerable = new[]
            {
                new EditorCategorySourceModel
                {
                    Name = ReportVariablesItemsCategoryName, DataSource = _expressionDataService.GetReportVariablesExpressionData(),
                },
            };

            // The document type picks the second part: DPM documents get one category per child of
            // the tables tree root, other documents get one Segments category.
            return _currentDocumentService.CurrentDocument.IsDPMDocument
                ? GetFixedFormatEditorCategories(reportVariablesDataBagEnumerable, ignorableAnchorId).ToReadOnly()
                : GetFreeFormatEditorCategories(reportVariablesDataBagEnumerable, ignorableAnchorId).ToReadOnly();
        }

        private IEnumerable<EditorCategorySourceModel> GetFreeFormatEditorCategories(IEnumerable<EditorCategorySourceModel> reportVariablesDataBagEnumerable, string ignorableAnchorId)
        {
            return reportVariablesDataBagEnumerable.Concat(new[] { CreateSegmentsHierarchy(ignorableAnchorId) });
        }

        private IEnumerable<EditorCategorySourceModel> GetFixedFormatEditorCategories(
            IEnumerable<EditorCategorySourceModel> reportVariablesDataBagEnumerable,
            string ignorableAnchorId)
        {
            return reportVariablesDataBagEnumerable.Concat(CreateTablesHierarchy(ignorableAnchorId));
        }

        private IEnumerable<EditorCategorySourceModel> CreateTablesHierarchy(string ignorableAnchorId)
        {
            // Single throws unless ConstructTablesTree returns exactly one root; that root is not
            // shown itself, and its children become top-level categories.
            return _taxonomyService.ConstructTablesTree(_tablesDocumentEditor.Tables).Single().Children.Select(tablesTreeItem => GetModelsForTableTreeItem(tablesTreeItem, ignorableAnchorId));
        }

        private EditorCategorySourceModel GetModelsForTableTreeItem(TablesTreeItem tablesTreeItem, string ignorableAnchorId)
        {
            // An item with children becomes a group and is recursed into; an item without children
            // is handled as a table, so it must have a Table with a reference.
            return tablesTreeItem.Children.Any()
                ? GetModelsForTableGroup(tablesTreeItem, ignorableAnchorId)
                : GetModelsForTable(tablesTreeItem, ignorableAnchorId);
        }

        private EditorCategorySourceModel GetModelsForTableGroup(TablesTreeItem tablesTreeItem, string ignorableAnchorId)
        {
            EditorCategorySourceModel categorySourceModel = new EditorCategorySourceModel
            {
                Name = tablesTreeItem.Name,
            };

            // Recursion through GetModelsForTableTreeItem lets groups nest to any depth, and
            // children keep the order the tree gives them.
            foreach (var child in tablesTreeItem.Children)
            {
                categorySourceModel.Children.Add(GetModelsForTableTreeItem(child, ignorableAnchorId));
            }

            return categorySourceModel;
        }

        private EditorCategorySourceModel GetModelsForTable(TablesTreeItem tablesTreeItem, string ignorableAnchorId)
        {
            EditorCategorySourceModel categorySourceModel = new EditorCategorySourceModel
            {
                Name = tablesTreeItem.Name,
            };

            var anchorIds = GetTablesTreeItemRelatedAnchorIds(tablesTreeItem, ignorableAnchorId);
            // DataSource stays unset when no anchor remains, for example a table whose only anchor
            // is the ignorable one.
            if (anchorIds.Any())
            {
                categorySourceModel.DataSource = _expressionDataService.GetDataObjectsExpressionData(anchorIds, _currentDocumentService.CurrentDocument);
            }

            return categorySourceModel;
        }

        private IReadOnlyCollection<string> GetTablesTreeItemRelatedAnchorIds(TablesTreeItem tablesTreeItem, string ignorableAnchorId)
        {
            var anchorsForTableTreeItem = GetAnchorsForTableTreeItem(tablesTreeItem);

            IEnumerable<KeyValuePair<string, ITagAnchor>> filteredBySheet;
            // With a sheet code, only cache entries whose key starts with that code are kept; this
            // is a plain prefix test, so sheet code "A" keeps keys "A1" and "AB" but drops "B1".
            if (!string.IsNullOrWhiteSpace(tablesTreeItem.Table.Reference.SheetCode))
            {
                filteredBySheet = anchorsForTableTreeItem.Where(p => p.Key.StartsWith(tablesTreeItem.Table.Reference.SheetCode));
            }
            else
            {
                filteredBySheet = anchorsForTableTreeItem;
            }

            // The ids come from the anchor values, not from the dictionary keys, and the ignorable
            // id is removed after the sheet filter.
            return filteredBySheet.Select(p => p.Value.Id).Where(id => id != ignorableAnchorId).ToReadOnly();
        }

        private IDictionary<string, ITagAnchor> GetAnchorsForTableTreeItem(TablesTreeItem tablesTreeItem)
        {
            var tableCode = tablesTreeItem.Table.Reference.TableCode;
            // Single throws unless exactly one entry in the document's table cell reference cache
            // has this table code.
            return _currentDocumentService.CurrentDocument.TableCellReferenceCache.Single(p => p.Key == tableCode).Value;
        }

        private EditorCategorySourceModel CreateSegmentsHierarchy(string ignorableAnchorId)
        {
            // The anchors are filtered once and the list is shared by the whole recursive walk, so
            // each segment only has to match by segment id.
            var anchors = _currentDocumentService.CurrentDocument.TagAnchors.Items.Where(a => a.Id != ignorableAnchorId).ToList();
            var segmentsHierarchy = CreateEditorCategorySourceModelFromItemContainer(_currentDocumentService.CurrentDocument.DocumentSegments.SegmentHierarchy.Root, anchors);
            segmentsHierarchy.Name = SegmentsItemsCategoryName;

            return segmentsHierarchy;
        }

        private EditorCategorySourceModel CreateEditorCategorySourceModelFromItemContainer(
            Data.DocumentSegments.IRaSegmentItemContainer itemContainer,
            IReadOnlyCollection<ITagAnchor> anchors)
        {
            var model = new EditorCategorySourceModel
            {
                Name = itemContainer.Name,
            };

            // Children are visited by ascending Order; the two checks are independent, so a child
            // that is both a container and a segment is added twice, and a child that is neither
            // is skipped.
            foreach (var child in itemContainer.Children.OrderBy(c => c.Order))
            {
                var childContainer = child as Data.DocumentSegments.IRaSegmentItemContainer;
                var segment = child as Data.DocumentSegments.IRaSegment;

                if (childContainer != null)
                {
                    model.Children.Add(CreateEditorCategorySourceModelFromItemContainer(childContainer, anchors));
                }

                if (segment != null)
                {
                    model.Children.Add(CreateEditorCategorySourceModelFromSegment(segment, anchors));
                }
            }

            return model;
        }

        private EditorCategorySourceModel CreateEditorCategorySourceModelFromSegment(
            Data.DocumentSegments.IRaSegment segment,
            IEnumerable<ITagAnchor> anchors)
        {
            var model = new EditorCategorySourceModel { Name = segment.Name };

            // An anchor belongs to this segment when its DocumentSegmentId equals the segment's
            // Id; ToList lets Any and Select reuse one filtered list.
            List<ITagAnchor> anchorDataBagsFromSegments = anchors.Where(a => a.DocumentSegmentId == segment.Id).ToList();
            if (anchorDataBagsFromSegments.Any())
            {
                var anchorIds = anchorDataBagsFromSegments.Select(a => a.Id);

                model.DataSource = _expressionDataService.GetDataObjectsExpressionData(anchorIds, _currentDocumentService.CurrentDocument);
            }

            return model;
        }
    }
}
