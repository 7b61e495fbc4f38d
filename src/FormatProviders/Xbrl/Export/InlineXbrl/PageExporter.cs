/*
 * Writes one laid-out document page as nested div elements, in this order: header area, body
 * areas, footnote and endnote boxes, footer area, then floating drawing objects. Each block gets
 * an inline style computed from its bounds relative to its parent's bounds. _context.PieceTable is
 * reassigned before each part, because the page, list marker and row code read the current piece
 * table from the shared context. _rowExporterContext carries row exporter state from one body row
 * to the next for as long as this instance lives, across columns, areas and calls. Note boxes
 * recurse into Export with a nested page and isPageBody false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Office;
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Layout.TableLayout;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.Services;
using FormatProviders.Xbrl.Export.InlineXbrl.Styles;
using SuccincT.Options;
using static Common.Extensions.EnumerableExtensions;
using static Common.Extensions.ObjectEx;
using static Common.Extensions.OptionExtensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
	internal sealed class PageExporter : IPageExporter
	{
		private readonly IBlockExporter _blockExporter;
		private readonly IBlockStyleDefinitionService _blockStyleDefinitionService;
		private readonly ISpanStyleDefinitionService _spanStyleDefinitionService;
		private readonly IRowExporter _rowExporter;
		private readonly IDrawingObjectExporter _drawingObjectExporter;
		private readonly IHtmlWriter _writer;
		private readonly InlineXbrlExportingContext _context;

		/// <summary>
		/// This is null until the first body row is exported. Header, footer and note-box rows
		/// never read or update it.
		/// </summary>
		private RowExporterContext _rowExporterContext;


		public PageExporter(Func<InlineXbrlExportingContext, IBlockExporter> blockExporterFactory,
			Func<InlineXbrlExportingContext, IBlockStyleDefinitionService> blockStyleDefinitionServiceFactory,
			Func<InlineXbrlExportingContext, ISpanStyleDefinitionService> spanStyleDefinitionServiceFactory,
			Func<InlineXbrlExportingContext, IRowExporter> rowExporterFactory,
			Func<InlineXbrlExportingContext, IDrawingObjectExporter> drawingObjectExporterFactory,
			InlineXbrlExportingContext context)
		{
			Ensure.That(blockExporterFactory, nameof(blockExporterFactory)).IsNotNull();
			Ensure.That(blockStyleDefinitionServiceFactory, nameof(blockStyleDefinitionServiceFactory)).IsNotNull();
			Ensure.That(spanStyleDefinitionServiceFactory, nameof(spanStyleDefinitionServiceFactory)).IsNotNull();
			Ensure.That(rowExporterFactory, nameof(rowExporterFactory)).IsNotNull();
			Ensure.That(drawingObjectExporterFactory, nameof(drawingObjectExporterFactory)).IsNotNull();
			Ensure.That(context, nameof(context)).IsNotNull();

			// Every collaborator is created from the same context, so they write through the same
			// writer and see the same PieceTable.
			_blockExporter = blockExporterFactory(context);
			_blockStyleDefinitionService = blockStyleDefinitionServiceFactory(context);
			_spanStyleDefinitionService = spanStyleDefinitionServiceFactory(context);
			_rowExporter = rowExporterFactory(context);
			_drawingObjectExporter = drawingObjectExporterFactory(context);
			_writer = context.Writer;
			_context = context;
		}


		public void Export(PageWrapper pageWrapper, PieceTable pieceTable, bool isPageBody, Option<string> cssClass)
		{
			// Must be set first: WritePageClassIfNeeded resolves the page's first position against
			// this piece table.
			_context.PieceTable = pieceTable;

			_writer.StartTag("div");

			WritePageClassIfNeeded(pageWrapper.Page, cssClass);

			if (isPageBody)
			{
				// Only body pages get an explicit width and height; nested note-box pages do not.
				_writer.AddAttribute("style", GetPageStyleDefinition(pageWrapper.Page));
			}

			ExportPageHeaderIfNeeded(pageWrapper);
			ExportPageBody(pageWrapper, pieceTable, isPageBody);
			ExportPageFooterIfNeeded(pageWrapper);

			ExportImages(pageWrapper.Page);

			_writer.EndFullTag();
		}


		private void WritePageClassIfNeeded(Page page, Option<string> cssClass)
		{
			// The section is located from the page's first log position. Its landscape flag
			// decides whether a width-keyed landscape class is appended.
			var sectionIndex = _context.DocumentModel.FindSectionIndex(page.GetFirstPosition(_context.PieceTable).LogPosition);
			var section = _context.DocumentModel.Sections[sectionIndex];

			if (section.Page.Landscape)
			{
				var landscapePageClass = _context.CssClasses.GetOrAddLandscapePageClass(page.Bounds.Width);
				// When cssClass is None, no class attribute is written at all, including the
				// landscape class.
				cssClass.MatchExec(c => _writer.AddAttribute("class", c + " " + landscapePageClass));
			}
			else
			{
				cssClass.MatchExec(c => _writer.AddAttribute("class", c));
			}
		}


		/// <summary>
		/// The width is kept as is; the height is reduced by the DPI-dependent correction.
		/// </summary>
		private string GetPageStyleDefinition(Page page) => StyleHelper.GetStyleDefinition(sd => _blockStyleDefinitionService.AppendWidthAndHeightProperties(sd, page.Bounds, widthCorrectionInPx: 0, heightCorrectionInPx: CalculatePageHeightCorrectionInPx()));

		private float CalculatePageHeightCorrectionInPx()
		{
			// Below the default resolution, no correction is applied.
			if (_context.ScreenDpi < Constants.ScreenResolutions.Default)
			{
				return 0;
			}

			// At the default resolution the correction is -1 px. Above it, the correction grows
			// with the ratio: at 1.5 times the default it is -(1 + 0.5 * 3) = -2.5 px.
			return Math.Abs(_context.ScreenDpi - Constants.ScreenResolutions.Default) < 0.001 ? -1 : -(1 + ((_context.ScreenDpi / Constants.ScreenResolutions.Default) - 1) * 3);
		}


		private void ExportPageHeaderIfNeeded(PageWrapper pageWrapper)
		{
			if (pageWrapper.Page.Header == null)
			{
				return;
			}

			// Header rows belong to the header's own piece table, so the context is switched
			// before its area is exported.
			_context.PieceTable = pageWrapper.Page.Header.PieceTable;

			// isPageBody false keeps the header from using or changing the saved row exporter
			// state.
			ExportArea(new AreaWrapper(pageWrapper.Page.Header, pageWrapper, _context.PieceTable), isPageBody: false);
		}


		private void ExportArea(AreaWrapper area, bool isPageBody)
		{
			_writer.StartTag("div");

			_writer.AddAttribute("style", _blockStyleDefinitionService.GetBlockStyleDefinition(area.Bounds, area.Page.Bounds));

			foreach (var column in area.Columns)
			{
				// The column write is passed as a callback together with the column and the flag;
				// ExportBlock decides how it is run.
				_blockExporter.ExportBlock(() => ExportColumn(column, isPageBody), column, isPageBody);
			}

			_writer.EndFullTag();
		}


		private void ExportColumn(ColumnWrapper column, bool isPageBody)
		{
			_writer.StartTag("div");

			_writer.AddAttribute("style", _blockStyleDefinitionService.GetBlockStyleDefinition(column.Bounds, column.Area.Bounds));

			// The table context is built from every row in the column up front and shared by all
			// of that column's row exports.
			var tableContext = new TableContext(column.Rows.Select(r => r.Row).ToReadOnly());

			foreach (var rowWrapper in column.Rows)
			{
				ExportListItemMarkerIfNeeded(rowWrapper);

				// Each body row starts from the state saved after the previous body row. The very
				// first body row starts with the row exporter as constructed.
				if (isPageBody && _rowExporterContext != null)
				{
					_rowExporter.Initialize(_rowExporterContext);
				}

				_blockExporter.ExportBlock(() => _rowExporter.ExportRow(rowWrapper, tableContext, isPageBody), rowWrapper, isPageBody);

				if (isPageBody)
				{
					// Saving after every body row lets the next body row continue from this one,
					// even in another column, area or page.
					_rowExporterContext = _rowExporter.GetContext();
				}
			}

			// Table borders are written once per column, after all rows, using the column bounds.
			foreach (var tableViewInfo in tableContext.TableViewInfos)
			{
				tableViewInfo.ExportTo(new TableBordersExporter(_context, column.Bounds));
			}

			_writer.EndFullTag();
		}


		private void ExportListItemMarkerIfNeeded(RowWrapper rowWrapper)
		{
			var listBox = rowWrapper.Row.NumberingListBox;

			// Rows without a numbering list box get no marker.
			if (listBox == null)
			{
				return;
			}

			var styleContainer = new TextRunStyleContainer(
				listBox.GetNumerationCharacterProperties(_context.PieceTable).Info,
				listBox.GetFontInfo(_context.PieceTable),
				_context.DocumentModel)
			{
				Hidden = !IsListBoxVisible(rowWrapper, listBox)
			};

			// The font size is clamped before the span style is computed, so the class and style
			// below use the corrected size.
			FixFontSizeIfNeeded(styleContainer, listBox.Bounds.Height);

			_writer.StartTag("div");

			_writer.AddAttribute("style", _blockStyleDefinitionService.GetBlockStyleDefinition(listBox.Bounds, rowWrapper.Column.Bounds));

			_writer.StartTag("span");

			// The class and style are added while the span is still open, before its text is
			// written.
			_context.TryWriteDocumentElementClass(_spanStyleDefinitionService.GetSpanClass(rowWrapper.Row.Paragraph, styleContainer, styleContainer.FontSize), "s");
			_context.TryWriteDocumentElementStyle(_spanStyleDefinitionService.GetSpanStyle(rowWrapper, styleContainer, listBox.NumberingListText, shouldAddBoxLeftOffsetIfNeeded: false));

			_writer.WriteValue(listBox.NumberingListText);

			_writer.EndTag();

			_writer.EndFullTag();
		}


		private static bool IsListBoxVisible(RowWrapper rowWrapper, NumberingListBox listBox)
		{
			if (!rowWrapper.Row.IsTabelCellRow)
			{
				// Markers outside table cells are always shown.
				return true;
			}

			// In certain cases (empty table cell and table cell containing image) 
			// numbering list box is located within table cell after image and hence visible in the wrong position.
			// List boxes are hidden in those cases: 
			// when the numbering list box is not located at table cell text indent position.

			var cell = ((TableCellRow) rowWrapper.Row).CellViewInfo;
			var cellBounds = cell.TableViewInfo.GetCellBounds(cell);

			// The marker stays visible unless it sits more than 1 unit left of the cell's left
			// edge. With the cell at 100, a box at 100 is shown, a box at 98 is hidden, and a box
			// at 150 is shown.
			return cellBounds.Left - listBox.Bounds.Left <= 1;
		}


		/// <summary>
		/// In certain cases text-indent Rule in numbered list is taken too small
		/// and bullet character overlaps with actual number.
		/// In such cases we have to fix text-indent by increasing font size.
		/// </summary>
		private void FixFontSizeIfNeeded(TextRunStyleContainer styleContainer, int blockHeight)
		{
			// Only normal-script text is clamped. If the font size in model units exceeds the box
			// height, the size becomes that height converted back to points.
			if (styleContainer.Script == CharacterFormattingScript.Normal && _context.PointsToModelUnitsF(styleContainer.FontSize) > blockHeight)
			{
				styleContainer.FontSize = _context.ModelUnitsToPointsF(blockHeight);
			}
		}


		private void ExportPageBody(PageWrapper pageWrapper, PieceTable pieceTable, bool isPageBody)
		{
			// Restores the body's piece table, since header export has replaced it.
			_context.PieceTable = pieceTable;

			foreach (var area in pageWrapper.Areas)
			{
				_blockExporter.ExportBlock(() => ExportArea(area, isPageBody), area, isPageBody);
			}

			// Footnote and endnote lists are read from the page by property name. Each note box is
			// laid out within the page wrapper's bounds.
			ExportNoteBoxes(pageWrapper.Page.GetInstancePropertyValue<List<NoteBox>>("Footnotes"), pageWrapper.Bounds);
			ExportNoteBoxes(pageWrapper.Page.GetInstancePropertyValue<List<NoteBox>>("Endnotes"), pageWrapper.Bounds);
		}


		private void ExportNoteBoxes(IEnumerable<NoteBox> noteBoxes, Rectangle parentRect)
		{
			foreach (var noteBox in noteBoxes)
			{
				_writer.StartTag("div");

				_writer.AddAttribute("style", _blockStyleDefinitionService.GetBlockStyleDefinition(noteBox.Bounds, parentRect));

				var page = new PageWrapper(noteBox.ContentPage, null, noteBox.PieceTable);

				// The note's content page recurses with isPageBody false and no class, so it gets
				// no page size style and leaves the saved row state alone.
				Export(page, noteBox.PieceTable, false, Option<string>.None());

				_writer.EndFullTag();
			}
		}


		private void ExportPageFooterIfNeeded(PageWrapper pageWrapper)
		{
			if (pageWrapper.Page.Footer == null)
			{
				return;
			}

			// Footer rows belong to the footer's own piece table.
			_context.PieceTable = pageWrapper.Page.Footer.PieceTable;

			ExportArea(new AreaWrapper(pageWrapper.Page.Footer, pageWrapper, _context.PieceTable), isPageBody: false);
		}


		private void ExportImages(Page page)
		{
			var floatingObjects = GetFloatingObjects(page);

			foreach (var floatingObject in floatingObjects)
			{
				// Every drawing object is positioned against the outer page bounds, including
				// those found on nested floating-table pages.
				_drawingObjectExporter.ExportDrawingObject(floatingObject, page.Bounds);
			}
		}


		/// <summary>
		/// Order is background floating objects, then non-background ones, then, recursively, those
		/// on the pages of each area's floating tables. Output follows this order.
		/// </summary>
		private static IEnumerable<DrawingObjectBox> GetFloatingObjects(Page page) => page.GetAllBackgroundFloatingObjects().Concat(page.GetNonBackgroundFloatingObjects()).Concat(page.Areas.SelectMany(a => a.FloatingTables).SelectMany(ft => GetFloatingObjects(ft.Page)));
	}
}
