/*
 * Converts a rich-text document model into HTML body markup for inline XBRL, one section at a
 * time, by overriding the base exporter's per-element callbacks. Each section becomes a
 * width-constrained div, and tables, rows and cells become table markup with style classes. List
 * paragraphs become nested list tags built from list containers the exporter pushes and pops as
 * list levels change. Consecutive text runs with equal formatting are buffered and written as one
 * span, which is flushed before any drawing object, tag bookmark, page break or paragraph end.
 * Anchor bookmarks open and close tag annotations, and the continuous-tag state shared through the
 * exporting context lets a tag be split and reopened across nested tags and page breaks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data.Enums;
using DevExpress.Office;
using DevExpress.Office.Drawing;
using DevExpress.Office.Model;
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit.API.Layout;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Services;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using SuccincT.Functional;
using SuccincT.Options;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	/// <summary>
	/// Writes through the context's HTML writer; state in the fields below carries across
	/// callbacks, so the base exporter's traversal order is what keeps open tags and buffers
	/// consistent.
	/// </summary>
	internal sealed class LegacyBodyContentExporter : DocumentModelExporter, ILegacyBodyContentExporter
	{
		private readonly ILegacyBlockExporter _blockExporter;
		private readonly IListResolutionService _listResolutionService;
		private readonly IParagraphEnvironmentExporter _paragraphEnvironmentExporter;
		private readonly ILegacyParagraphStyleDefinitionService _paragraphStyleDefinitionService;
		private readonly ITableStyleDefinitionService _tableStyleDefinitionService;
		private readonly ITableRowStyleDefinitionService _tableRowStyleDefinitionService;
		private readonly ILegacyTableCellStyleDefinitionService _tableCellStyleDefinitionService;
		private readonly ILegacySpanStyleDefinitionService _spanStyleDefinitionService;
		private readonly ILegacyDrawingObjectExporter _drawingObjectExporter;
		private readonly ILegacyTagAnnotationExporter _tagAnnotationExporter;
		private readonly ILegacyContinuousTagResolver _continuousTagResolver;
		private readonly InnerRichEditDocumentServer _documentServer;
		private readonly IHtmlWriter _writer;
		private readonly LegacyInlineXbrlExportingContext _context;
		/// <summary>
		/// One block context per open list tag, pushed when a list starts and popped in
		/// CloseNestedListTag, so it stays paired with the list-start entries in
		/// _notClosedListTags.
		/// </summary>
		private readonly Stack<BlockExportingContext> _listBlockExportingContexts = new Stack<BlockExportingContext>();
		/// <summary>
		/// Open list and li tags, innermost on top; isListStartTag marks list tags, whose closing
		/// also ends the list block and unlinks its paragraphs.
		/// </summary>
		private readonly Stack<(string listTag, ListContainer listContainer, bool isListStartTag)> _notClosedListTags = new Stack<(string, ListContainer, bool)>();
		/// <summary>
		/// Text of consecutive runs sharing _currentTextRunStyleContainer, held back until
		/// ExportSpan writes it as one span.
		/// </summary>
		private readonly StringBuilder _textBuffer = new StringBuilder();
		/// <summary>
		/// Tab layout elements for the current paragraph, consumed in order by ExportTabMark and
		/// cleared at each paragraph end; while empty, tabs are written as tab characters.
		/// </summary>
		private readonly IList<RangedLayoutElement> _tabs = new List<RangedLayoutElement>();
		private Paragraph _currentParagraph;
		private TextRunStyleContainer _currentTextRunStyleContainer;
		private int _currentTabIndex;
		/// <summary>
		/// Rebuilt for each section in ExportSection and used to find the list item of a paragraph
		/// that starts a list.
		/// </summary>
		private IReadOnlyDictionary<AbstractNumberingListIndex, ListItemContainer> _listItemContainersByListIndex;

		public LegacyBodyContentExporter(
			Func<LegacyInlineXbrlExportingContext, ILegacyBlockExporter> blockExporterFactory,
			Func<LegacyInlineXbrlExportingContext, IListResolutionService> listResolutionServiceFactory,
			Func<LegacyInlineXbrlExportingContext, IParagraphEnvironmentExporter> paragraphEnvironmentExporterFactory,
			Func<LegacyInlineXbrlExportingContext, ILegacyParagraphStyleDefinitionService> paragraphStyleDefinitionServiceFactory,
			Func<LegacyInlineXbrlExportingContext, ITableStyleDefinitionService> tableStyleDefinitionServiceFactory,
			Func<LegacyInlineXbrlExportingContext, ITableRowStyleDefinitionService> tableRowStyleDefinitionServiceFactory,
			Func<LegacyInlineXbrlExportingContext, ILegacyTableCellStyleDefinitionService> tableCellStyleDefinitionServiceFactory,
			ILegacySpanStyleDefinitionService spanStyleDefinitionService,
			Func<LegacyInlineXbrlExportingContext, ILegacyDrawingObjectExporter> drawingObjectExporterFactory,
			Func<LegacyInlineXbrlExportingContext, ILegacyTagAnnotationExporter> tagAnnotationExporterFactory,
			Func<LegacyInlineXbrlExportingContext, ILegacyContinuousTagResolver> continuousTagResolverFactory,
			DocumentModel documentModel, LegacyInlineXbrlExportingContext context)
			: base(documentModel)
		{
			Ensure.That(blockExporterFactory, nameof(blockExporterFactory)).IsNotNull();
			Ensure.That(listResolutionServiceFactory, nameof(listResolutionServiceFactory)).IsNotNull();
			Ensure.That(paragraphEnvironmentExporterFactory, nameof(paragraphEnvironmentExporterFactory)).IsNotNull();
			Ensure.That(paragraphStyleDefinitionServiceFactory, nameof(paragraphStyleDefinitionServiceFactory)).IsNotNull();
			Ensure.That(tableStyleDefinitionServiceFactory, nameof(tableStyleDefinitionServiceFactory)).IsNotNull();
			Ensure.That(tableRowStyleDefinitionServiceFactory, nameof(tableRowStyleDefinitionServiceFactory)).IsNotNull();
			Ensure.That(tableCellStyleDefinitionServiceFactory, nameof(tableCellStyleDefinitionServiceFactory)).IsNotNull();
			Ensure.That(spanStyleDefinitionService, nameof(spanStyleDefinitionService)).IsNotNull();
			Ensure.That(drawingObjectExporterFactory, nameof(drawingObjectExporterFactory)).IsNotNull();
			Ensure.That(tagAnnotationExporterFactory, nameof(tagAnnotationExporterFactory)).IsNotNull();
			Ensure.That(continuousTagResolverFactory, nameof(continuousTagResolverFactory)).IsNotNull();
			Ensure.That(context, nameof(context)).IsNotNull();

			// Runs before the factories so each collaborator is created from a context that
			// already holds this exporter's piece table.
			context.InitializePieceTable(PieceTable);

			_blockExporter = blockExporterFactory.Invoke(context);
			_listResolutionService = listResolutionServiceFactory.Invoke(context);
			_paragraphEnvironmentExporter = paragraphEnvironmentExporterFactory.Invoke(context);
			_paragraphStyleDefinitionService = paragraphStyleDefinitionServiceFactory.Invoke(context);
			_tableStyleDefinitionService = tableStyleDefinitionServiceFactory.Invoke(context);
			_tableRowStyleDefinitionService = tableRowStyleDefinitionServiceFactory.Invoke(context);
			_tableCellStyleDefinitionService = tableCellStyleDefinitionServiceFactory.Invoke(context);
			_spanStyleDefinitionService = spanStyleDefinitionService;
			_drawingObjectExporter = drawingObjectExporterFactory.Invoke(context);
			_tagAnnotationExporter = tagAnnotationExporterFactory.Invoke(context);
			_continuousTagResolver = continuousTagResolverFactory.Invoke(context);
			_documentServer = context.DocumentContent.GetDocumentServer();
			_writer = context.Writer;
			_context = context;
		}

		/// <summary>
		/// Lets hidden content reach the overrides; ExportTextRun still drops the text of hidden
		/// runs, while bookmarks in hidden ranges are still handled.
		/// </summary>
		protected override bool ShouldExportHiddenText => true;

		protected override void ExportSection(Section section)
		{
			// The style attribute limits the div to the section's content width, the page width
			// less both side margins.
			_context.Writer.StartTag("div");
			_context.Writer.AddAttribute("style", GetSectionStyle(section));
			// Current section and list maps are set before base.ExportSection, because paragraph,
			// table and list export read them while the section is traversed.
			_context.CurrentSection = section;
			IReadOnlyCollection<ListContainer> listContainers = _listResolutionService.CreateListContainers(section);
			_context.ListContainersByParagraph = _listResolutionService.CreateListContainersByParagraph(listContainers);
			_listItemContainersByListIndex = _listResolutionService.CreateListItemContainersByListIndex(listContainers);
			base.ExportSection(section);
			_context.Writer.EndTag();
		}

		/// <summary>
		/// Left empty, so headers and footers are not written to the output.
		/// </summary>
		protected override void ExportSectionHeadersFooters(Section section)
		{
		}

		/// <summary>
		/// List paragraphs go through the list-tag logic; all others are written as a standalone
		/// block with their paragraph environment.
		/// </summary>
		protected override ParagraphIndex ExportParagraph(Paragraph paragraph)
		{
			if (!paragraph.IsInList())
				return ExportParagraphBlock(paragraph, _paragraphEnvironmentExporter.ExportParagraph);
			return ExportListItem(paragraph);
		}

		protected override ParagraphIndex ExportTable(TableInfo tableInfo)
		{
			// Assigned only inside the callback given to ExportBlock; if that callback does not
			// run, the default index is returned.
			var paragraphIndex = new ParagraphIndex();
			ParagraphCollection paragraphs = PieceTable.Paragraphs;
			Table table = tableInfo.Table;
			// The block spans the table's first to last paragraph, and its container is the
			// enclosing cell for nested tables or the current section otherwise.
			_blockExporter.ExportBlock((paragraphs[table.StartParagraphIndex], paragraphs[table.EndParagraphIndex]),
				() => paragraphIndex = ExportTableInternal(tableInfo), table, table.ParentCell ?? _context.CurrentSection as object, GetIsLastChildBlock(table));

			return paragraphIndex;

			// True when the table ends on the last paragraph of its container, the cell for a
			// nested table or the section for a top-level one.
			bool GetIsLastChildBlock(Table currentTable)
			{
				return currentTable.ParentCell != null ? currentTable.ParentCell.EndParagraphIndex == currentTable.EndParagraphIndex : _context.CurrentSection.LastParagraphIndex == currentTable.EndParagraphIndex;
			}
		}

		protected override void ExportRow(TableRow row, TableInfo tableInfo)
		{
			_writer.StartTag("tr");
			// Row class is written right after the tag opens, while attributes can still be added,
			// and before the base exporter writes the cells.
			_context.TryWriteDocumentElementClass(_tableRowStyleDefinitionService.GetTableRowStyle(row), "trw");
			base.ExportRow(row, tableInfo);
			_writer.EndCurrentTags("tr");
		}

		protected override void ExportCell(TableCell cell, TableInfo tableInfo)
		{
			_writer.StartTag("td");
			// Span attributes go on before the class and content, since they must belong to the td
			// start tag.
			WriteTableCellPropertiesIfNeeded(tableInfo, cell);
			_context.TryWriteDocumentElementClass(_tableCellStyleDefinitionService.GetTableCellStyle(cell, tableInfo), "tc");
			base.ExportCell(cell, tableInfo);
			_writer.EndCurrentTags("td");
		}

		protected override void ExportTextRun(TextRun textRun)
		{
			// note: exporting hidden text bodies is currently not supported
			if (IsInsideNonTextTag() || FieldLevel > 0 || textRun.Hidden)
				return;

			string textForExport = textRun.GetPlainText(PieceTable.TextBuffer);
			if (string.IsNullOrEmpty(textForExport))
				return;

			// Style containers are compared with Equals to decide whether this run can join the
			// buffered span.
			var textRunStyleContainer = new TextRunStyleContainer(textRun, DocumentModel);
			if (_currentTextRunStyleContainer == null)
			{
				// first run --> set start span
				_currentTextRunStyleContainer = textRunStyleContainer;
				// Nothing is written yet; later runs with equal style append to the same buffer
				// and leave as one span.
				_textBuffer.Append(textForExport); // do not export content here, to be able to merge consecutive content later on

				return;
			}

			if (_currentTextRunStyleContainer.Equals(textRunStyleContainer))
			{
				// equal run style as previous run --> continue writing
				_textBuffer.Append(textForExport);

				return;
			}

			// new run style --> close old span & set new span start
			ExportSpan();
			_currentTextRunStyleContainer = textRunStyleContainer;
			_textBuffer.Append(textForExport);
		}

		protected override void ExportDrawingObjectRun(DrawingObjectRun drawingObjectRun)
		{
			if (IsInsideNonTextTag())
				return;

			// Pending text is written first so the drawing appears after it in output order.
			ExportSpan();
			_drawingObjectExporter.ExportDrawingObject(drawingObjectRun);
		}

		protected override void ExportBookmarkStart(Bookmark bookmark)
		{
			// Only anchor bookmarks start tags; ids listed in TagBookmarkStartIdsToIgnore and
			// anything inside a non-text tag are skipped.
			if (!bookmark.IsAnchorBookmark() || _context.TagBookmarkStartIdsToIgnore.Contains(bookmark.GetTagAnchorId()) || IsInsideNonTextTag())
				return;

			// Flushes buffered text so the annotation start lands between the preceding text and
			// the bookmark's content.
			ExportSpan();

			// Continuations are checked from the bookmark's starting run up to the last run of the
			// current paragraph.
			bool doTagValueHaveContinuations = _continuousTagResolver.DoTagsHaveContinuations(bookmark.GetStartParagraph(PieceTable), bookmark,
				bookmark.Interval.NormalizedStart.RunIndex, _currentParagraph.LastRunIndex);
			bool anyAnnotationsExported = _tagAnnotationExporter.TryExportTagAnnotationRangeStart(bookmark, doTagValueHaveContinuations);
			// A context is pushed only when a start was written and the tag continues, so later
			// page breaks and tag ends can close and reopen it.
			if (!anyAnnotationsExported || !doTagValueHaveContinuations)
				return;

			// if tag will have continuations, store the current tag for potential exporting later
			_context.PushContinuousTagContext(blockContainer: null, tagBookmark: bookmark);
		}

		protected override void ExportBookmarkEnd(Bookmark bookmark)
		{
			if (!bookmark.IsAnchorBookmark() || !_context.ShouldExportTagBookmarkEnd(bookmark))
				return;

			ExportSpan();

			// When several tag bookmarks end at the same position, the first one not yet recorded
			// in TagBookmarksExportedBeforeIteratorTraversal is handled now and recorded, so the
			// next end callback at that position picks a different one.
			IReadOnlyCollection<Bookmark> bookmarks = _context.TagBookmarksByEndPosition[bookmark.End];
			var bookmarkToBeExportedEarlier = bookmarks.Count == 1 ? bookmark : bookmarks.Except(_context.TagBookmarksExportedBeforeIteratorTraversal).First();
			if (bookmark != bookmarkToBeExportedEarlier)
				_context.TagBookmarksExportedBeforeIteratorTraversal.Add(bookmarkToBeExportedEarlier);

			// Nothing is closed unless the chosen tag is among the currently nested tags.
			if (_context.GetNestedTags().All(tb => tb.GetTagAnchorId() != bookmarkToBeExportedEarlier.GetTagAnchorId()))
				return;

			// Continuous tags listed before this one by GetNestedTags are ended first so the
			// markup stays properly nested; the range end then follows, its id is marked so the
			// end is not written again, its context is popped, and overlapping tags ending later
			// in the same paragraph are reopened.
			CloseNestedContinuousTags(bookmarkToBeExportedEarlier);
			_tagAnnotationExporter.ExportTagAnnotationRangeEnd(bookmarkToBeExportedEarlier);
			_context.TagBookmarkEndIdsToIgnore.Add(bookmarkToBeExportedEarlier.GetTagAnchorId());
			_context.PopContinuousTagContext(bookmarkToBeExportedEarlier.GetTagAnchorId());
			ContinueExportingContinuousTags(bookmarkToBeExportedEarlier.GetEndParagraph(PieceTable), bookmarkToBeExportedEarlier);
		}

		private string GetSectionStyle(Section section)
		{
			// The width is formatted with invariant culture so the CSS value never takes a
			// locale's number format.
			return StyleHelper.GetProperty("width", GetSectionContentWidthInPx(section).Into<int, string>(HtmlHelper.ToInvariant) + "px");
		}

		private int GetSectionContentWidthInPx(Section section)
		{
			// Twips convert to pixels at the server's horizontal DPI; for example 12240 twips wide
			// with 1440-twip side margins leaves 9360 twips, 624 px at 96 DPI.
			return (int) Units.TwipsToPixelsL(section.Page.Width - section.Margins.Left - section.Margins.Right, _documentServer.DpiX);
		}

		/// <summary>
		/// Opens list markup when the paragraph starts a list container, writes it as an li, then
		/// closes tags or sets up a nested container based on the level of the next paragraph in
		/// the parent container.
		/// </summary>
		private ParagraphIndex ExportListItem(Paragraph paragraph)
		{
			// A list nested in another list counts as the last child block; in a cell or section
			// it is last when its final paragraph ends that container.
			bool IsLastChildBlock(object blockContainer, ListContainer currentListContainer)
			{
				return blockContainer is ListContainer
					? true
					: blockContainer is TableCell tableCell
						? tableCell.EndParagraphIndex == currentListContainer.Paragraphs.Last().Index
						: blockContainer is Section currentSection
							? currentSection.LastParagraphIndex == currentListContainer.Paragraphs.Last().Index
							: throw new ArgumentOutOfRangeException("Unsupported '" + blockContainer.GetType().Name + "' container type");
			}

			// A container differing from the current one, as returned by PrePeek, is used as the
			// block container; otherwise the first paragraph's cell or the current section is.
			object GetBlockContainerForListItemContext(ListContainer listContainer)
			{
				ListContainer previousListContainer = _context.ListContainersByParagraph[paragraph].PrePeek();
				if (previousListContainer != listContainer)
					return previousListContainer;

				return (object) listContainer.Paragraphs.First().GetCell() ?? _context.CurrentSection;
			}

			// Peek gives the innermost container this paragraph belongs to, which may be a nested
			// container pushed while exporting an earlier item.
			var currentListContainer = _context.ListContainersByParagraph[paragraph].Peek();
			// if a paragraph is the first paragraph of a list container -> we are starting a new list (either root list or children list)
			if (currentListContainer.Paragraphs.First() == paragraph)
			{
				object blockContainer = GetBlockContainerForListItemContext(currentListContainer);
				BlockExportingContext listBlockExportingContext = _blockExporter.ExportStartOfBlock(currentListContainer.GetBoundaryParagraphs(), currentListContainer,
					blockContainer, IsLastChildBlock(blockContainer, currentListContainer));
				// The block context and the list tag are pushed together so CloseNestedListTag can
				// end both.
				_listBlockExportingContexts.Push(listBlockExportingContext);
				// The list tag, its style type and any ol counter come from the paragraph's
				// numbering list level.
				ListLevelProperties expectedListLevelProperties = DocumentModel.NumberingLists[paragraph.NumberingListIndex].Levels[paragraph.ListLevelIndex].ListLevelProperties;
				_notClosedListTags.Push((listTag: expectedListLevelProperties.Format.ListFormatToTag(), listContainer: currentListContainer, isListStartTag: true));
				_writer.StartTag(_notClosedListTags.Peek().listTag);
				// The indexer requires an entry for this abstract numbering list index, while the
				// item itself may be absent, which GetListStyle handles.
				Option<ListItem> listItem = _listItemContainersByListIndex[paragraph.GetAbstractNumberingListIndex()].TryFindListItem(paragraph);
				string listStyleType = expectedListLevelProperties.Format.ListFormatToType();
				AddClassAttributeIfNeeded(_notClosedListTags.Peek().listTag, listStyleType);
				_writer.AddAttribute("style", GetListStyle(_notClosedListTags.Peek().listTag, listStyleType, paragraph, listItem));
			}

			// The li stays open past this method; it is closed below or when a later item closes
			// the nesting.
			_writer.StartTag("li");
			_notClosedListTags.Push((listTag: "li", listContainer: currentListContainer, isListStartTag: false));

			ParagraphIndex paragraphIndex;
			// Right-to-left items wrap their content in a p with dir rtl, exported as a block;
			// other items write content straight into the li.
			if (paragraph.RightToLeft)
			{
				_writer.StartTag("p");
				_writer.AddAttribute("dir", "rtl");
				paragraphIndex = ExportParagraphBlock(paragraph, _paragraphEnvironmentExporter.ExportParagraphContent);
				_writer.EndCurrentTags("p");
			}
			else
			{
				paragraphIndex = _paragraphEnvironmentExporter.ExportParagraphContent(paragraph, () => ExportParagraphInternal(paragraph));
			}

			// Position in the parent container decides the next sibling; null means this is the
			// container's last paragraph.
			ListContainer parentListContainer = _context.ListContainersByParagraph[paragraph].PrePeek();
			int currentParagraphIndex = parentListContainer.Paragraphs.IndexOf(paragraph);
			Paragraph nextParagraph = currentParagraphIndex < parentListContainer.Paragraphs.Count - 1 ? parentListContainer.Paragraphs[currentParagraphIndex + 1] : null;
			if (nextParagraph == null) // this is the last list item of the list and the closing tag of all nested list tags should be exported
			{
				// Last item of the list: every open list and li tag is closed, which also ends the
				// list blocks and unlinks their paragraphs.
				while (_notClosedListTags.Any())
					CloseNestedListTag(_notClosedListTags.Pop());
			}
			else if (nextParagraph.ListLevelIndex < paragraph.ListLevelIndex) // this is the end of a nested list and the closing tag should be exported
			{
				// Returning to a lower level: tags belonging to nested containers are closed until
				// the parent's own entries are on top, then the parent's open li is closed if one
				// is there.
				while (_notClosedListTags.Any() && _notClosedListTags.Peek().listContainer != parentListContainer)
					CloseNestedListTag(_notClosedListTags.Pop());

				if (_notClosedListTags.Any() && !_notClosedListTags.Peek().isListStartTag)
				{
					_writer.EndCurrentTags("li");
					_notClosedListTags.Pop();
				}
			}
			else if (nextParagraph.ListLevelIndex > paragraph.ListLevelIndex) // this is the start of a nested list
			{
				// Collects the following paragraphs until one is shallower than the next
				// paragraph; for example, with levels 1, 2, 1, 0 after a level-0 item, the three
				// paragraphs at levels 1, 2 and 1 go into the nested container.
				var nestedListParagraphs = new List<Paragraph>();
				for (int i = currentParagraphIndex + 1; i < parentListContainer.Paragraphs.Count; i++)
				{
					if (parentListContainer.Paragraphs[i].ListLevelIndex < nextParagraph.ListLevelIndex)
						break;
					nestedListParagraphs.Add(parentListContainer.Paragraphs[i]);
				}
				var nestedListContainer = new ListContainer(nextParagraph.GetAbstractNumberingListIndex(), nestedListParagraphs);
				// Pushing the nested container onto each member's stack makes the next paragraph
				// find itself first in its Peek container and open the nested list.
				foreach (Paragraph nestedListParagraph in nestedListContainer.Paragraphs)
					_context.ListContainersByParagraph[nestedListParagraph].Push(nestedListContainer);
			}
			else if (nextParagraph.ListLevelIndex == paragraph.ListLevelIndex) // subsequent paragraph is a list item (should share the same parent with current one)
			{
				// A sibling at the same level follows, so only this li closes and the list tag
				// stays open.
				_writer.EndCurrentTags("li");
				_notClosedListTags.Pop();
			}

			return paragraphIndex;
		}

		/// <summary>
		/// Only ol tags get a class; the style type is also recorded in the repository's
		/// ListStyleTypes.
		/// </summary>
		private void AddClassAttributeIfNeeded(string listTag, string listStyleType)
		{
			if (listTag != "ol")
				return;

			_writer.AddAttribute("class", _context.CssClassesRepository.GetListClass(listStyleType));
			_context.CssClassesRepository.ListStyleTypes.Add(listStyleType);
		}

		/// <summary>
		/// For ol the counter is reset to the item's order; other tags get list-style-type instead;
		/// indentation is added only for root lists, detected by a single container on the
		/// paragraph's stack.
		/// </summary>
		private string GetListStyle(string listTag, string listStyleType, Paragraph paragraph, Option<ListItem> listItem)
		{
			var sb = new StringBuilder();
			if (listTag == "ol")
			{
				if (listItem.HasValue)
					sb.AppendProperty("counter-reset", $"index {listItem.Value.GetOrder()}");
			}
			else
			{
				sb.AppendProperty("list-style-type", listStyleType);
			}

			if (_context.ListContainersByParagraph[paragraph].Count == 1 && listItem.HasValue)
			{
				int level = listItem.Value.GetLevel();
				sb.AppendProperty("margin-left", HtmlHelper.TextDefaultIndentInEm.ToString(CultureInfo.InvariantCulture) + "em");
				// Padding grows by ListDefaultIndentInPx per level, so level 2 gets twice that
				// value and level 0 gets 0px.
				if (level != 0)
					sb.AppendProperty("padding-left", (HtmlHelper.ListDefaultIndentInPx * level).ToString(CultureInfo.InvariantCulture) + "px");
				else
					sb.AppendProperty("padding-left", 0.ToString(CultureInfo.InvariantCulture) + "px");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Every entry ends its HTML tag; list-start entries also end the list block and remove the
		/// nested container from its paragraphs.
		/// </summary>
		private void CloseNestedListTag((string tag, ListContainer listContainer, bool isListStartTag) nestedListTag)
		{
			(string tag, ListContainer listContainer, bool isListStartTag) = nestedListTag;
			_writer.EndCurrentTags(tag);
			if (!isListStartTag)
				return;

			_blockExporter.ExportEndOfBlock(_listBlockExportingContexts.Pop());
			RemoveLinkBetweenParagraphsAndList(listContainer);
		}

		private void RemoveLinkBetweenParagraphsAndList(ListContainer listContainer)
		{
			foreach (Paragraph paragraph in listContainer.Paragraphs)
			{
				Stack<ListContainer> listContainers = _context.ListContainersByParagraph[paragraph];
				// Stacks with one container keep it, since that holds the paragraph's own list;
				// deeper stacks pop their top container.
				if (listContainers.Count != 1)
					listContainers.Pop(); // only pop relevant list containers, keep the last element containing the actual belonging to list information (node or root container)
			}
		}

		/// <summary>
		/// Wraps one paragraph in a block, passing the given environment exporter so callers choose
		/// between full paragraph export and content-only export.
		/// </summary>
		private ParagraphIndex ExportParagraphBlock(Paragraph paragraph, Func<Paragraph, Func<ParagraphIndex>, ParagraphIndex> exportParagraphEnvironment)
		{
			// A paragraph is the last child when it ends its cell, list container or section; any
			// other container type throws.
			bool IsLastChildBlock(object blockContainer, Paragraph currentParagraph)
			{
				return blockContainer is TableCell tableCell
					   ? tableCell.EndParagraphIndex == currentParagraph.Index
					   : blockContainer is ListContainer listContainer
						   ? listContainer.Paragraphs.Last() == currentParagraph
						   : blockContainer is Section currentSection
							   ? currentSection.LastParagraphIndex == currentParagraph.Index
							   : throw new ArgumentOutOfRangeException("Unsupported '" + blockContainer.GetType().Name + "' container type");
			}

			// The enclosing cell comes first, then the innermost list container, then the current
			// section.
			object GetBlockContainerForListItemContext(Paragraph currentParagraph)
			{
				object cell = currentParagraph.GetCell();
				if (cell != null)
					return cell;

				return _context.ListContainersByParagraph.TryGetValue(currentParagraph, out Stack<ListContainer> listContainers)
					? listContainers.Peek()
					: (object) _context.CurrentSection;
			}

			var paragraphIndex = new ParagraphIndex();
			object blockContainer = GetBlockContainerForListItemContext(paragraph);
			_blockExporter.ExportBlock((paragraph, paragraph), () => paragraphIndex = exportParagraphEnvironment(paragraph, () => ExportParagraphInternal(paragraph)), paragraph, blockContainer,
				IsLastChildBlock(blockContainer, paragraph));

			return paragraphIndex;
		}

		private ParagraphIndex ExportParagraphInternal(Paragraph paragraph)
		{
			// Set before the base export so span, bookmark and page-break handling see the
			// paragraph being written.
			_currentParagraph = paragraph;

			ParagraphIndex paragraphIndex = base.ExportParagraph(paragraph);

			// note: DevEx bug workaround --> if there is no text after the last run, we have to export a dummy span here for correct output
			if (paragraph.FirstRunIndex == paragraph.LastRunIndex && PieceTable.Runs[paragraph.FirstRunIndex] is ParagraphRun paragraphRun && !(paragraphRun is SectionRun))
				ExportEmptySpan(paragraphRun);

			// Flushes any buffered text so no span carries over into the next paragraph.
			ExportSpan();

			// Tag bookmarks ending exactly where the next paragraph starts are closed here, inside
			// this paragraph's markup; SkipWhile and TakeWhile depend on the list being ordered by
			// end position.
			Paragraph nextParagraph = paragraph.TryGetNextParagraph();
			if (nextParagraph != null)
			{
				DocumentLogPosition nextParagraphStartPosition = nextParagraph.LogPosition;
				foreach (Bookmark tagBookmark in _context.TextTypeBookmarksOrderedByEndPosition
					.SkipWhile(tb => tb.NormalizedEnd != nextParagraphStartPosition)
					.TakeWhile(tb => tb.NormalizedEnd == nextParagraphStartPosition))
				{
					ExportBookmarkEnd(tagBookmark);
				}
			}

			// Tab state is per paragraph, so it is reset before the next one.
			_tabs.Clear();
			_currentTabIndex = 0;

			return paragraphIndex;
		}

		private void ExportEmptySpan(TextRunBase paragraphRun)
		{
			_writer.StartTag("span");
			// The finally keeps the span closed even if writing the class or value throws.
			try
			{
				_context.TryWriteDocumentElementClass(_spanStyleDefinitionService.GetSpanStyle(_currentParagraph, new TextRunStyleContainer(paragraphRun, DocumentModel)), "s");
				_writer.WriteSpanValue(" ");
			}
			finally
			{
				_writer.EndTag();
			}
		}

		private ParagraphIndex ExportTableInternal(TableInfo tableInfo)
		{
			_writer.StartTag("table");
			WriteTablePropertiesIfNeeded(tableInfo.Table);
			// The table class is computed against the current section's content width in pixels.
			_context.TryWriteDocumentElementClass(_tableStyleDefinitionService.GetTableStyle(tableInfo.Table, GetSectionContentWidthInPx(_context.CurrentSection)), "tbl");
			ParagraphIndex result = base.ExportTable(tableInfo);
			_writer.EndCurrentTags("table");

			return result;
		}

		private void WriteTablePropertiesIfNeeded(Table table)
		{
			if (table.TableProperties.RightToLeft)
				_writer.AddAttribute("dir", "rtl");
		}

		private void WriteTableCellPropertiesIfNeeded(TableInfo tableInfo, TableCell cell)
		{
			// A row span of 0 marks a cell covered by a vertical merge, which is hidden; spans
			// above 1 become a rowspan attribute.
			int rowSpan = tableInfo.GetMergedCellProperties(cell).RowSpan;
			if (rowSpan == 0)
				_writer.AddAttribute("style", "display: none;");
			else if (rowSpan > 1)
				_writer.AddAttribute("rowspan", rowSpan.ToString(CultureInfo.InvariantCulture));

			if (cell.ColumnSpan > 1)
				_writer.AddAttribute("colspan", cell.ColumnSpan.ToString(CultureInfo.InvariantCulture));
		}

		private bool IsInsideNonTextTag()
		{
			// True when the innermost open tag's data type is not a text type; text, drawings and
			// bookmark starts inside such a tag are suppressed.
			return _context.GetNestedTags().Any() && !_context.DataTypesByTagBookmark[_context.PeekNestedTag()].IsTextType();
		}

		/// <summary>
		/// Writes the buffered text as one span, wrapped in sub or sup for script formatting, and
		/// resets the buffer and current style; does nothing when the buffer is empty.
		/// </summary>
		private void ExportSpan()
		{
			string spanText = _textBuffer.ToString();
			if (string.IsNullOrEmpty(spanText))
				return;

			ExportBaselineAlignment(_currentTextRunStyleContainer);

			_writer.StartTag("span");
			AddDirectionAttributeIfNeeded(_currentParagraph);
			_context.TryWriteDocumentElementClass(_spanStyleDefinitionService.GetSpanStyle(_currentParagraph, _currentTextRunStyleContainer), "s");
			try
			{
				ExportTextRunText(spanText);
			}
			finally
			{
				// A page break ending the text leaves no span open, so the span end is written
				// only if span is still the current tag.
				if (_writer.CurrentTag == "span")
					_writer.EndTag();
				if (_currentTextRunStyleContainer.Script != CharacterFormattingScript.Normal)
					_writer.EndTag();
			}

			// Clearing the style makes the next text run start a new span instead of comparing
			// with a written one.
			_currentTextRunStyleContainer = null;
			_textBuffer.Clear();
		}

		/// <summary>
		/// Normal characters collect in a local builder; vertical tab, tab and form feed flush it
		/// first as needed and write their own markup, and the control character case below becomes
		/// a space.
		/// </summary>
		private void ExportTextRunText(string plainText)
		{
			var spanText = new StringBuilder();
			for (int i = 0; i < plainText.Length; i++)
			{
				char ch = plainText[i];
				switch (ch)
				{
					case '\v':
						ExportNewLine(spanText);
						break;
					case '\xE':
						spanText.Append(" ");
						break;
					case '\t':
						ExportTabMark(spanText);
						break;
					case '\f':
						ExportPageBreak(plainText, i, spanText);
						break;
					default:
						spanText.Append(ch);
						break;
				}
			}

			FlushSpanText(spanText);
		}

		private void ExportNewLine(StringBuilder spanText)
		{
			FlushSpanText(spanText);
			_writer.StartTag("br");
			_writer.EndTag();
		}

		/// <summary>
		/// Uses the next layout tab when one is left, writing as many non-breaking-space units as
		/// fit its width; otherwise the tab character stays in the text.
		/// </summary>
		private void ExportTabMark(StringBuilder spanText)
		{
			if (_tabs.Any() && _currentTabIndex < _tabs.Count)
			{
				FlushSpanText(spanText);
				RangedLayoutElement currentTab = _tabs[_currentTabIndex++];
				int spaceCharCount = GetSpaceCharCount(currentTab.Bounds.Width);
				for (int i = 0; i < spaceCharCount; i++)
					_writer.WriteSpanValue(" ");
			}
			else
			{
				spanText.Append('\t');
			}
		}

		private int GetSpaceCharCount(int elementWidth)
		{
			FontInfo fontInfo = DocumentModel.FontCache[_currentTextRunStyleContainer.FontCacheIndex];
			// Number of space widths in the tab minus 4, rounded by Convert.ToInt32; for example a
			// 120-unit tab with a 10-unit space gives 12 - 4 = 8, and results of zero or less
			// write no spaces.
			return Convert.ToInt32(elementWidth / (double) fontInfo.NonBreakingSpaceWidth) - 4;
		}

		private void ExportPageBreak(string textForExport, int pageBreakIndex, StringBuilder spanText)
		{
			FlushSpanText(spanText);
			// Inside a list the break writes nothing beyond the flushed text.
			if (_currentParagraph.IsInList())
				return;

			/*
			 Why this is needed?
			 Since we don't use <page-break> element at all and we have to use this, old method.
			 As we start a new tag here(<p>) all the continuous tags should be closed here and start again
			 after this thing, otherwise when the rest of the continuous part export by ContinueExportingContinuousTags
			 method, it gets mistaken with an ending continuous tag thus causes corrupted xml export.
			 */
			EndExportingContinuousTagsInsideBlock();
			// The current p is closed and a new one opened with the paragraph's style, continuous
			// tags being ended before and restarted after.
			_writer.EndCurrentTags("p");
			_writer.StartTag("p");
			_context.TryWriteDocumentElementClass(_paragraphStyleDefinitionService.GetParagraphStyle(_currentParagraph, true), "p");
			// Restarted tags check for continuations from the break's position in the text onward.
			StartExportingContinuousTagsInsideBlock(textForExport, pageBreakIndex);
			// Script formatting is reopened inside the new p, matching the extra close ExportSpan
			// performs for non-normal scripts.
			ExportBaselineAlignment(_currentTextRunStyleContainer);

			// When the form feed is the last character, no span is opened, which is why ExportSpan
			// checks the current tag before closing.
			if (pageBreakIndex == textForExport.Length - 1) // do not open a span here, since this page break is the last element of this text
				return;

			_writer.StartTag("span");
			_context.TryWriteDocumentElementClass(_spanStyleDefinitionService.GetSpanStyle(_currentParagraph, _currentTextRunStyleContainer), "s");
		}

		private void EndExportingContinuousTagsInsideBlock()
		{
			foreach (TagExportingContext tagContext in GetContinuousTagContextsNotWrappingBlocks())
			{
				_tagAnnotationExporter.ExportContinuousTagEnd(tagContext.TagBookmark);
			}
		}

		private void StartExportingContinuousTagsInsideBlock(string textForExport, int pageBreakIndex)
		{
			foreach (TagExportingContext tagContext in GetContinuousTagContextsNotWrappingBlocks())
			{
				bool doTagValueHaveContinuations = _continuousTagResolver.DoTagsHaveContinuations(_currentParagraph, tagContext.TagBookmark,
					textForExport, pageBreakIndex);
				_tagAnnotationExporter.ExportContinuousTagStart(tagContext.TagBookmark, doTagValueHaveContinuations);
			}
		}

		private IEnumerable<TagExportingContext> GetContinuousTagContextsNotWrappingBlocks()
		{
			// Only contexts without a block container are inline tags that must be split at a page
			// break; the list is materialized before the exporter changes tag state.
			return _context.GetContinuousTagContexts().Where(m => m.BlockContainer == null).ToList();
		}

		/// <summary>
		/// Writes and clears the builder; an empty builder writes nothing, so consecutive breaks
		/// add no empty values.
		/// </summary>
		private void FlushSpanText(StringBuilder spanText)
		{
			string currentSpanText = spanText.ToString();
			if (string.IsNullOrEmpty(currentSpanText))
				return;

			_writer.WriteSpanValue(currentSpanText);
			spanText.Clear();
		}

		/// <summary>
		/// Opens sub or sup for script formatting; normal script opens nothing, and ExportSpan
		/// closes the tag only for non-normal script.
		/// </summary>
		private void ExportBaselineAlignment(TextRunStyleContainer styleContainer)
		{
			switch (styleContainer.Script)
			{
				case CharacterFormattingScript.Subscript:
					_writer.StartTag("sub");
					break;
				case CharacterFormattingScript.Superscript:
					_writer.StartTag("sup");
					break;
			}
		}

		private void AddDirectionAttributeIfNeeded(Paragraph paragraph)
		{
			if (!paragraph.RightToLeft)
				return;

			_writer.AddAttribute("dir", "rtl");
		}

		private void CloseNestedContinuousTags(Bookmark tagBookmark)
		{
			// Takes the nested tags listed before the given tag, maps them to their continuous
			// contexts and keeps inline ones; the list is materialized before ending them.
			IEnumerable<TagExportingContext> openNestedTags = _context.GetNestedTags()
				.TakeWhile(tb => tb.GetTagAnchorId() != tagBookmark.GetTagAnchorId())
				.Into(_context.FindContinuousTagContexts)
				.Where(c => c.BlockContainer == null);

			foreach (TagExportingContext openNestedTag in openNestedTags.ToList())
			{
				_tagAnnotationExporter.ExportContinuousTagEnd(openNestedTag.TagBookmark);
			}
		}

		private void ContinueExportingContinuousTags(Paragraph paragraph, Bookmark tagBookmark)
		{
			// Ids of tags ending after the closed tag, ending in the same paragraph, still due for
			// an end and overlapping; only their continuous contexts are restarted.
			var tagBookmarkEndIds = _context.TextTypeBookmarksOrderedByEndPosition
				.SkipWhile(tb => tb.NormalizedEnd <= tagBookmark.NormalizedEnd) // find tags ending after current tag ends
				.TakeWhile(tb => tb.GetEndParagraph(PieceTable) == paragraph) // tags ending in the same paragraph as current tag
				.Where(tb => _context.ShouldExportTagBookmarkEnd(tb) && _context.IsOverlappingTagAnchor(tb.GetTagAnchorId()))
				.Select(tb => tb.GetTagAnchorId())
				.ToHashSet();

			using (IEnumerator<TagExportingContext> enumerator = _context.GetContinuousTagContexts().Where(c => tagBookmarkEndIds.Contains(c.TagBookmark.GetTagAnchorId())).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TagExportingContext continuousTagContext = enumerator.Current;
					// Tags whose starts were already written are left as they are.
					if (_tagAnnotationExporter.WereStartTagsAlreadyExported(continuousTagContext.TagBookmark))
						continue;

					// Text-type bookmarks that start after the closed tag ends and both start and
					// end before this tag ends; any overlapping one among them marks the restarted
					// tag as having continuations.
					var ignoredTagBookmarks = _context.TextTypeBookmarksOrderedByEndPosition
						.SkipWhile(tb => tb.NormalizedEnd <= tagBookmark.NormalizedEnd)
						.TakeWhile(tb => tb.NormalizedEnd < continuousTagContext.TagBookmark.NormalizedEnd)
						.Where(tb => tb.NormalizedStart > tagBookmark.NormalizedEnd && tb.NormalizedStart < continuousTagContext.TagBookmark.NormalizedEnd)
						.ToList();

					_tagAnnotationExporter.ExportContinuousTagStart(continuousTagContext.TagBookmark, ignoredTagBookmarks.Any(tb => _context.IsOverlappingTagAnchor(tb.GetTagAnchorId())));
				}
			}
		}
	}
}
