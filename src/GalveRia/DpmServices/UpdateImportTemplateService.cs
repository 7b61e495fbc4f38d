/*
 * Refreshes an Excel import-template workbook so that it matches a set of tables. Each table's
 * sheet is validated first. A valid sheet is kept, and may have its display-name columns stripped.
 * An invalid sheet is tinted black, renamed with an "_Old" suffix and replaced by a freshly
 * exported sheet. A missing sheet is exported and inserted in name order. Calculations are then
 * removed from the valid sheets and added to every processed sheet, and the workbook is backed up.
 * Cover page and TOC sheets are restored and regenerated from a merged table of contents before
 * the workbook is saved over its own path; after any change the old sheets are first moved behind
 * the fact list through an Open XML round trip. Named ranges are regenerated last.
 */
extern alias OpenXml;
using System.Text;
using Common.Extensions;
using Data.Interfaces;

namespace GalveRia.DpmServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using OpenXml::DocumentFormat.OpenXml;
    using OpenXml::DocumentFormat.OpenXml.Packaging;
    using OpenXml::DocumentFormat.OpenXml.Spreadsheet;
    using Common.Helpers;
    using Data;
    using FlexCel.Core;
    using FlexCel.XlsAdapter;
    using Models;
    using Services.Contracts;
    using Services.Contracts.CurrentDocument;
    using Services.Contracts.MessagePanel;
    using Calculations.Contracts;
    using Extensions;
    using Properties;
    using Services.Application.Contracts.MessageService;
    using SuccincT.Options;
    using EnsureThat;

    public sealed class UpdateImportTemplateService : IUpdateImportTemplateService
    {
        /// <summary>
        /// Cap for renamed sheet names: 30 minus the 4-character suffix minus 1 gives 25 for the
        /// trimmed base, so a renamed name is at most 29 characters before any numbering.
        /// </summary>
        private const int ExcelSheetNameMaxLength = 30;
        /// <summary>
        /// Matched with Contains, not EndsWith, by IsOldTableSheet and GetOldSheetsToMove, so any
        /// name holding "_Old" anywhere counts as an old sheet.
        /// </summary>
        private const string OldSheetNameSuffix = "_Old";

        /// <summary>
        /// Tab colour given to sheets retired by MarkActiveSheetAsOld.
        /// </summary>
        private static readonly TExcelColor BlackColor = TExcelColor.FromArgb(0, 0, 0, 0);

        /// <summary>
        /// One shared set of export options for every sheet, cover page and context built here; its
        /// IsReport flag is copied into each ExcelTableContext.
        /// </summary>
        private static readonly DpmTablesToExcelExportOptions UpdateOptions = new DpmTablesToExcelExportOptions(
            false,
            true,
            string.Empty,
            Scale.Absolute);

        private readonly Prism.Logging.ILoggerFacade _logger;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        /// <summary>
        /// Called once per UpdateAsync run, so the same exporter instance produces all exported
        /// sheets, the cover page and the TOC of that run.
        /// </summary>
        private readonly Func<DpmTablesToExcelExporter> _dpmTablesToExcelExporterFactory;
        private readonly IMessagePanel _messagePanel;
        private readonly IMessageService _messageService;
        private readonly ExcelAutoLinkManager _excelAutoLinkManager;
        private readonly ImportTemplateValidator _importTemplateValidator;
        private readonly ExcelTemplateTableOfContentsService _excelTemplateTableOfContentsService;
        private readonly IExcelTableCalculationRemovalService _excelTableCalculationRemovalService;
        private readonly IExcelTableCalculationAddingService _excelTableCalculationAddingService;

        public UpdateImportTemplateService(
            Prism.Logging.ILoggerFacade logger,
            ICurrentDocumentService currentDocumentService,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            Func<DpmTablesToExcelExporter> dpmTablesToExcelExporterFactory,
            IMessagePanel messagePanel,
            IMessageService messageService,
            ExcelAutoLinkManager excelAutoLinkManager,
            ImportTemplateValidator importTemplateValidator,
            ExcelTemplateTableOfContentsService excelTemplateTableOfContentsService,
            IExcelTableCalculationRemovalService excelTableCalculationRemovalService,
            IExcelTableCalculationAddingService excelTableCalculationAddingService)
        {
            // Every dependency is checked here, so a missing registration fails at construction
            // instead of midway through an update.
            EnsureThat.Ensure.That(logger, nameof(logger)).IsNotNull();
            EnsureThat.Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            EnsureThat.Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            EnsureThat.Ensure.That(dpmTablesToExcelExporterFactory, nameof(dpmTablesToExcelExporterFactory)).IsNotNull();
            EnsureThat.Ensure.That(messagePanel, nameof(messagePanel)).IsNotNull();
            EnsureThat.Ensure.That(messageService, nameof(messageService)).IsNotNull();
            EnsureThat.Ensure.That(excelAutoLinkManager, nameof(excelAutoLinkManager)).IsNotNull();
            EnsureThat.Ensure.That(importTemplateValidator, nameof(importTemplateValidator)).IsNotNull();
            EnsureThat.Ensure.That(excelTemplateTableOfContentsService, nameof(excelTemplateTableOfContentsService))
                .IsNotNull();
            EnsureThat.Ensure.That(excelTableCalculationRemovalService, nameof(excelTableCalculationRemovalService))
                .IsNotNull();
            EnsureThat.Ensure.That(excelTableCalculationAddingService, nameof(excelTableCalculationAddingService))
                .IsNotNull();

            _logger = logger;
            _currentDocumentService = currentDocumentService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _dpmTablesToExcelExporterFactory = dpmTablesToExcelExporterFactory;
            _messagePanel = messagePanel;
            _messageService = messageService;
            _excelAutoLinkManager = excelAutoLinkManager;
            _importTemplateValidator = importTemplateValidator;
            _excelTemplateTableOfContentsService = excelTemplateTableOfContentsService;
            _excelTableCalculationRemovalService = excelTableCalculationRemovalService;
            _excelTableCalculationAddingService = excelTableCalculationAddingService;
        }

        /// <summary>
        /// Runs the whole update in order: validate, handle each table by status, adjust
        /// calculations, post messages, save, auto-link, mark the document dirty and summarise.
        /// </summary>
        public async Task UpdateAsync(IReadOnlyCollection<ITableEditor> tables, Excel.ExcelDataConnection connection)
        {
            // The argument checks sit inside the try, so a null argument is also logged and shown
            // as the generic error rather than thrown to the caller.
            try
            {
                EnsureThat.Ensure.That(tables, nameof(tables)).IsNotNull();
                EnsureThat.Ensure.That(connection, nameof(connection)).IsNotNull();

                // Every edit below is made on this in-memory workbook; nothing reaches disk until
                // the save step.
                var file = connection.ExcelWorkbook;

                LogSheetNames(file);

                var taxonomy = GetTaxonomy();

                var dpmTablesToExcelExporter = _dpmTablesToExcelExporterFactory();

                // Materialised because the results are read three times (loop, All check, summary)
                // and must not be revalidated.
                var templateValidationResults = _importTemplateValidator.GetTemplateValidationResults(
                    tables,
                    file,
                    taxonomy).ToList();

                // Mutable set that MarkActiveSheetAsOld extends, so two invalid sheets renamed in
                // one run cannot receive the same "_Old" name.
                var usedSheetNames = GetSheetNames(file);

                var updatedToc = new ExcelTemplateTableOfContents();

                var messages = new List<MessageItem>();

                // validTableContexts holds only the kept sheets; tableContexts holds every
                // processed sheet, whatever its status.
                var validTableContexts = new List<ExcelTableContext>();
                var tableContexts = new List<ExcelTableContext>();

                foreach (var (table, sheetName, status, variableRowTableParsingResult) in templateValidationResults)
                    {
                        // Added before the status switch, so valid, invalid and missing tables all
                        // get a TOC entry under their sheet name.
                        updatedToc.AddEntry(sheetName, table.Reference.Name);

                        switch (status)
                        {
                            case ImportTemplateStatus.Valid:
                                _logger.Info($"Sheet «{sheetName}» is valid.");
                                messages.Add(CreateValidImportTemplateMessage(table, sheetName));

                                var validImportTemplateTableContext = ProcessValidImportTemplate(
                                    file,
                                    table,
                                    sheetName,
                                    variableRowTableParsingResult);

                                validTableContexts.Add(validImportTemplateTableContext);
                                tableContexts.Add(validImportTemplateTableContext);
                                break;

                            case ImportTemplateStatus.Invalid:
                                _logger.Info($"Sheet «{sheetName}» is invalid!");

                                // Awaited inside the loop, so sheets are replaced one at a time
                                // and each step sees the sheet layout left by the previous one.
                                var (invalidImportTemplateTableContext, invalidImportTemplateMessage) =
                                    await ReplaceInvalidImportTemplateAndCreateMessageAsync(
                                        file,
                                        sheetName,
                                        usedSheetNames,
                                        updatedToc,
                                        table,
                                        dpmTablesToExcelExporter,
                                        taxonomy);

                                messages.Add(invalidImportTemplateMessage);
                                tableContexts.Add(invalidImportTemplateTableContext);
                                break;

                            case ImportTemplateStatus.Missing:
                                _logger.Info($"Sheet «{sheetName}» is missing.");

                                // Insert positions are computed from the current sheet order, so a
                                // missing sheet added earlier in the loop can affect where a later
                                // one lands.
                                var (missingImportTemplateTableContext, missingImportTemplateMessage) =
                                    await AddMissingImportTemplateAndCreateMessageAsync(
                                        file,
                                        sheetName,
                                        table,
                                        dpmTablesToExcelExporter,
                                        taxonomy);

                                messages.Add(missingImportTemplateMessage);
                                tableContexts.Add(missingImportTemplateTableContext);
                                break;
                        }
                    }

                // Only kept sheets need their existing calculations removed; replaced and added
                // sheets were just exported.
                _excelTableCalculationRemovalService.ProcessTables(file, validTableContexts);

                // Calculations are added to every processed sheet, including freshly exported
                // ones.
                _excelTableCalculationAddingService.ProcessTables(
                    _currentDocumentService.CurrentDocument,
                    file,
                    tableContexts);

                _messagePanel.AddMessages(messages);

                var workbookFilePath = connection.GetFileName();

                // With every sheet valid, or with no tables at all (All is true on an empty list),
                // no old sheets exist and a plain resave suffices; otherwise old sheets are also
                // moved behind the fact list.
                if (templateValidationResults.All(vr => vr.Status == ImportTemplateStatus.Valid))
                    ResaveToFixCorruptedDocument(file, workbookFilePath, updatedToc, dpmTablesToExcelExporter);
                else
                    SaveWithOverwriting(
                        UpdateDocumentStructure(
                            file,
                            connection,
                            updatedToc,
                            dpmTablesToExcelExporter),
                        workbookFilePath);

                // Runs after the save, so named ranges are generated against the workbook as
                // written.
                await AutoLinkAsync(tables, connection);
                _currentDocumentService.CurrentDocument.MakeDirty();

                ShowSummaryMessage(templateValidationResults);
            }
            catch (Exception e)
            {
                // Nothing done before a failure is undone: a backup or saved workbook already
                // written stays on disk.
                _logger.Error(e.ToString());
                _messageService.ShowError(Resources.CantUpdateImportTemplate);
            }
        }

        /// <summary>
        /// Returned as a mutable set so later renames can be recorded in it.
        /// </summary>
        private static ISet<string> GetSheetNames(XlsFile file) =>
            new HashSet<string>(file.GetSheetNames());

        private void LogSheetNames(XlsFile file)
        {
            var builder = new StringBuilder().AppendLine();
            builder.AppendLine("== Current template sheets BEGIN ==");

            var sheetNumber = 0;
            foreach (var sheetName in file.GetSheetNames())
            {
                // Pre-increment numbers the sheets from 1, e.g. "1: Cover Page".
                builder.AppendLine($@"{++sheetNumber}: {sheetName}");
            }

            builder.Append("== Current template sheets END ==");
            _logger.Info(builder.ToString());
        }

        private ApplicationTaxonomy GetTaxonomy() =>
            _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);

        private static MessageItem CreateValidImportTemplateMessage(ITableEditor table, string sheetName) =>
            CreateMessageItem(
                table,
                MessageItemStatusEnum.GoodConfiguring,
                string.Format(Resources.UpdateValidImportTemplateMessage, sheetName));

        /// <summary>
        /// Builds an Editor-category message tied to the table's reference name, stamped with local
        /// time.
        /// </summary>
        private static MessageItem CreateMessageItem(
            ITableEditor table,
            MessageItemStatusEnum status,
            string message) =>
            new MessageItem
            {
                Category = MessageCategoryType.Editor,
                Table = table.Reference.Name,
                Status = status,
                Message = message,
                Date = DateTime.Now
            };

        /// <summary>
        /// Picks the dimension-name flag for a kept sheet. It is true only when the sheet was
        /// parsed as a variable-row template laid out with dimension names and the
        /// ExcelShouldUseDimensionNames setting is on. When the sheet has dimension names but the
        /// setting is off, the display-name columns are stripped from the sheet and the flag is
        /// false. Every other case leaves the sheet untouched with the flag false.
        /// </summary>
        private static ExcelTableContext ProcessValidImportTemplate(
            XlsFile file,
            ITableEditor table,
            string sheetName,
            Option<VariableRowImportTemplateParsingResult> variableRowTableParsingResult)
        {
            // An empty Option means no variable-row parsing result, so there is no layout to
            // adjust.
            if (!variableRowTableParsingResult.Match(out var parsingResult)) 
                return new ExcelTableContext(
                    table, 
                    sheetName,
                    UpdateOptions.IsReport,
                    false);
            
            if (parsingResult.ShouldUseDimensionNames)
            {
                if (Common.Properties.Settings.Default.ExcelShouldUseDimensionNames)
                    return new ExcelTableContext(
                        table, 
                        sheetName,
                        UpdateOptions.IsReport,
                        true);
                
                if (!Common.Properties.Settings.Default.ExcelShouldUseDimensionNames)
                {
                    // The sheet was laid out with display-name columns but the setting disables
                    // them, so the workbook itself is changed before the context is built.
                    RemoveDisplayNameColumns(
                        file, 
                        sheetName,
                        parsingResult.StartCell,
                        table);
                    
                    return new ExcelTableContext(
                        table, 
                        sheetName,
                        UpdateOptions.IsReport,
                        false);
                }
            }

            return new ExcelTableContext(
                table, 
                sheetName,
                UpdateOptions.IsReport,
                false);
        }

        /// <summary>
        /// Works on the named sheet: header cells and the import-range start are copied one column
        /// right first, then columns are deleted.
        /// </summary>
        private static void RemoveDisplayNameColumns(
            XlsFile file,
            string sheetName,
            CellPosition namedRangePosition,
            ITableEditor table)
        {
            file.ActiveSheetByName = sheetName;
            MoveTableHeaderToAdjacentColumn(file, table);
            MoveNamedRangeToAdjacentColumn(file, namedRangePosition);

            // One deletion per typed dimension header, passing columns 2, 4, 6…; with two headers,
            // columns 2 and 4 are passed in turn.
            for (var i = 0; i < table.TypedDimensionHeaderIds.Count; i++)
            {
                FlexCelHelper.DeleteColumn(file, 2 + (i * 2));
            }
        }

        /// <summary>
        /// Does nothing when the sheet has no local "_ImportRangeStart" name.
        /// </summary>
        private static void MoveNamedRangeToAdjacentColumn(XlsFile file, CellPosition namedRangePosition)
        {
            var namedRange = file.GetNamedRange("_ImportRangeStart", file.ActiveSheet);
            if (namedRange == null) return;

            (var value, int xfIndex) = FlexCelHelper.ReadCellValueWithFormat(
                file,
                file.ActiveSheet,
                namedRangePosition.Row,
                namedRangePosition.Column + 1);
            
            // The target cell's value and format were captured before the move and are written
            // back after it, so the target cell keeps its own contents while the name moves onto
            // it.
            file.MoveRange(
                namedRange, 
                namedRangePosition.Row , 
                namedRangePosition.Column + 1);
            
            file.SetCellValue(namedRangePosition.Row, namedRangePosition.Column + 1, value, xfIndex);
        }

        /// <summary>
        /// Row 2 is always copied; row 3 only for multi-dimensional tables.
        /// </summary>
        private static void MoveTableHeaderToAdjacentColumn(
            XlsFile file,
            ITableEditor table)
        {
            MoveTableHeaderItemToAdjacentColumn(file, 2);
            
            if (!table.Definition.IsMultiDimensional) return;
            
            MoveTableHeaderItemToAdjacentColumn(file, 3);
        }

        /// <summary>
        /// Copies the value and format index from column 2 to column 3 of the given row; column 2
        /// itself is not cleared.
        /// </summary>
        private static void MoveTableHeaderItemToAdjacentColumn(
            XlsFile file,
            int rowIndex)
        {
            (var value, int xfIndex) =  FlexCelHelper.ReadCellValueWithFormat(
                file,
                file.ActiveSheet, 
                rowIndex,
                2);
            file.SetCellValue(rowIndex, 3, value, xfIndex);
        }

        /// <summary>
        /// The order matters: the invalid sheet is renamed first, which frees its name for the new
        /// sheet. The old name is added to the TOC and a sheet is inserted at the old sheet's
        /// index. Only then is the table exported under the original name.
        /// </summary>
        private static async Task<(ExcelTableContext excelTableContext, MessageItem messageItem)>
        ReplaceInvalidImportTemplateAndCreateMessageAsync(
            XlsFile file,
            string sheetName,
            ISet<string> usedSheetNames,
            ExcelTemplateTableOfContents updatedToc,
            ITableEditor table,
            DpmTablesToExcelExporter dpmTablesToExcelExporter,
            ApplicationTaxonomy taxonomy)
        {
            file.ActiveSheetByName = sheetName;
            MarkActiveSheetAsOld(file, usedSheetNames);
            var oldSheetName = file.SheetName;
            // updatedToc already holds the original name for this table, so the table ends up
            // listed under both the new and the old sheet.
            updatedToc.AddEntry(oldSheetName, table.Reference.Name);

            CreateEmptyActiveSheet(file);
            var tableContext = await CreateTemplateForActiveSheetAsync(file, table, sheetName, dpmTablesToExcelExporter, taxonomy);

            var message = CreateMessageItem(
                table,
                MessageItemStatusEnum.ChangedConfiguring,
                string.Format(Resources.UpdateInvalidImportTemplateMessage, sheetName, oldSheetName));
            return (tableContext, message);
        }

        /// <summary>
        /// Renames the active sheet and records the new name in usedNames so later calls avoid it.
        /// </summary>
        private static void MarkActiveSheetAsOld(XlsFile file, ISet<string> usedNames)
        {
            file.SheetTabColor = BlackColor;

            var oldSheetName = GetOldSheetName(file.SheetName, usedNames);
            file.SheetName = oldSheetName;

            usedNames.Add(oldSheetName);
        }

        /// <summary>
        /// The base is the trimmed name plus "_Old"; NextNameHelper receives the names already
        /// taken to produce a free name.
        /// </summary>
        private static string GetOldSheetName(string currentSheetName, IEnumerable<string> usedNames) =>
            NextNameHelper.GetName(
                $"{TrimName(currentSheetName, ExcelSheetNameMaxLength - OldSheetNameSuffix.Length - 1)}" +
                $"{OldSheetNameSuffix}",
                usedNames,
                "$0",
                "$0$1");

        /// <summary>
        /// Names longer than maxLength keep maxLength − 1 characters plus "…"; with maxLength 25, a
        /// 40-character name becomes 24 characters plus "…", then "_Old" is appended.
        /// </summary>
        private static string TrimName(string name, int maxLength) =>
            name.Length > maxLength ? $"{name.Substring(0, maxLength - 1)}…" : name;

        /// <summary>
        /// Inserts one sheet at the active sheet's index; 0 is passed as the source, as in
        /// AddEmptySheet and RestoreInfoSheets.
        /// </summary>
        private static void CreateEmptyActiveSheet(XlsFile file) =>
            file.InsertAndCopySheets(0, file.ActiveSheet, 1);

        private static async Task<ExcelTableContext> CreateTemplateForActiveSheetAsync(
            XlsFile file,
            ITableEditor table, 
            string sheetName,
            DpmTablesToExcelExporter dpmTablesToExcelExporter,
            ApplicationTaxonomy taxonomy) =>
            await dpmTablesToExcelExporter.ExportTableAsync(file, table, sheetName, file.ActiveSheet, UpdateOptions, taxonomy);

        /// <summary>
        /// Same flow as the invalid case, but without renaming; the message is marked ToAdd.
        /// </summary>
        private static async Task<(ExcelTableContext excelTableContext, MessageItem messageItem)>
            AddMissingImportTemplateAndCreateMessageAsync(
                XlsFile file,
                string sheetName,
                ITableEditor table,
                DpmTablesToExcelExporter dpmTablesToExcelExporter,
                ApplicationTaxonomy taxonomy)
        {
            AddEmptySheet(file, sheetName);
            var tableContext = await CreateTemplateForActiveSheetAsync(file, table, sheetName, dpmTablesToExcelExporter, taxonomy);

            var message = CreateMessageItem(
                table,
                MessageItemStatusEnum.ToAdd,
                string.Format(Resources.UpdateMissingImportTemplateMessage, sheetName));
            return (tableContext, message);
        }

        /// <summary>
        /// Activates the inserted sheet so that the following export writes into it.
        /// </summary>
        private static void AddEmptySheet(XlsFile file, string sheetName)
        {
            var position = FindPositionToInsert(file, sheetName);
            file.InsertAndCopySheets(0, position, 1);
            file.ActiveSheet = position;
        }

        /// <summary>
        /// Uses file.ActiveSheet as a 1-based cursor, starting from whichever sheet is active, and
        /// leaves it moved. No-data and old sheets are skipped first. The scan then passes old
        /// sheets and sheets whose names sort before sheetName (ordinal, ignoring case). Example:
        /// with data sheets "T1" and "T3" ahead, inserting "T2" returns T3's index. If nothing
        /// stops the scan, SheetCount + 1 is returned and the sheet is appended.
        /// </summary>
        private static int FindPositionToInsert(XlsFile file, string sheetName)
        {
            bool TrySkipNoDataAndStartingOldSheets()
            {
                while (file.ActiveSheet <= file.SheetCount &&
                       (ExcelImportTemplateSheets.NoDataSheetNames.Contains(file.SheetName) ||
                        IsOldTableSheet(file.SheetName)))
                {
                    // Stops at the last sheet instead of stepping past SheetCount, and reports
                    // that every remaining sheet was skipped.
                    if (file.ActiveSheet < file.SheetCount)
                        file.ActiveSheet += 1;
                    else
                        return false;
                }

                return true;
            }

            if (!TrySkipNoDataAndStartingOldSheets()) return file.SheetCount + 1;

            // Old sheets never stop the scan, so a new sheet is not placed in front of one just
            // because of its name.
            while (file.ActiveSheet <= file.SheetCount &&
                   (IsOldTableSheet(file.SheetName) ||
                    string.Compare(file.SheetName, sheetName, StringComparison.OrdinalIgnoreCase) < 0))
            {
                if (file.ActiveSheet < file.SheetCount)
                    file.ActiveSheet += 1;
                else
                    return file.SheetCount + 1;
            }

            return file.ActiveSheet;
        }

        private static bool IsOldTableSheet(string sheetName) => sheetName.Contains(OldSheetNameSuffix);

        /// <summary>
        /// The all-valid path still backs up the file, restores and regenerates the cover page and
        /// TOC, and overwrites the workbook.
        /// </summary>
        private void ResaveToFixCorruptedDocument(
            XlsFile file,
            string filePath,
            ExcelTemplateTableOfContents updatedToc,
            DpmTablesToExcelExporter dpmTablesToExcelExporter)
        {
            // The backup copies the file as it is on disk, before this save writes the in-memory
            // changes.
            CreateBackup(filePath);
            RestoreInfoSheets(file);

            var mergedToc = GetMergedToc(updatedToc, file);
            UpdateCoverPage(file, mergedToc, dpmTablesToExcelExporter);
            UpdateToc(file, mergedToc, dpmTablesToExcelExporter);
            // Activates the first sheet so the saved workbook opens there.
            file.ActiveSheet = 1;

            SaveWithOverwriting(file, filePath);
        }

        /// <summary>
        /// Returns a possibly different XlsFile, because moving old sheets reopens the workbook;
        /// the caller must save the returned instance.
        /// </summary>
        private XlsFile UpdateDocumentStructure(
            XlsFile file,
            Excel.ExcelDataConnection connection,
            ExcelTemplateTableOfContents updatedToc,
            DpmTablesToExcelExporter dpmTablesToExcelExporter)
        {
            CreateBackup(connection.GetFileName());

            RestoreInfoSheets(file);

            // Reassigned because the later steps must act on the reopened instance, not the one
            // passed in.
            file = MoveOldTablesAfterFactList(file);

            var mergedToc = GetMergedToc(updatedToc, file);
            UpdateCoverPage(file, mergedToc, dpmTablesToExcelExporter);
            UpdateToc(file, mergedToc, dpmTablesToExcelExporter);
            
            file.ActiveSheet = 1;
            
            return file;
        }

        private void RestoreInfoSheets(ExcelFile file)
        {
            // GetSheetIndex with false returns -1 for an unknown name.
            bool HasSheet(ExcelFile f, string name) => f.GetSheetIndex(name, false) != -1;

            if (!HasSheet(file, "Cover Page"))
            {
                // A missing cover page is inserted as the first sheet.
                file.InsertAndCopySheets(0, 1, 1);
                file.ActiveSheet = 1;
                file.SheetName = "Cover Page";

                _logger.Info($"Sheet «{file.SheetName}» is restored in index {file.ActiveSheet}.");
            }

            // Runs after the cover page check, so the GetSheetIndex call below always finds "Cover
            // Page" and places TOC directly after it.
            if (!HasSheet(file, "TOC"))
            {
                var position = file.GetSheetIndex("Cover Page") + 1;
                file.InsertAndCopySheets(0, position, 1);
                file.ActiveSheet = position;
                file.SheetName = "TOC";

                _logger.Info($"Sheet «{file.SheetName}» is restored in index {file.ActiveSheet}.");
            }
        }

        /// <summary>
        /// FlexCel writes the workbook to a memory stream, the Open XML SDK reorders sheets inside
        /// that stream, and FlexCel reads it back into a new XlsFile.
        /// </summary>
        private static XlsFile MoveOldTablesAfterFactList(XlsFile file)
        {
            string SaveXlsxToStream(Stream stream)
            {
                // The open password is removed for the in-memory save and handed back, so the
                // stream can be opened by Open XML.
                var password = file.Protection.OpenPassword;
                file.Protection.OpenPassword = null;
                file.Save(stream, TFileFormats.Xlsx);

                return password;
            }

            XlsFile OpenXlsxFromStream(MemoryStream memoryStream, string password)
            {
                file = new XlsFile();
                file.Open(memoryStream, TFileFormats.Xlsx);
                // Restores the password on the new instance, so the final save applies it again.
                file.Protection.OpenPassword = password;

                return file;
            }

            using var memoryStream = new MemoryStream();

            var password = SaveXlsxToStream(memoryStream);
            MoveOldTablesAfterFactList(memoryStream);

            return OpenXlsxFromStream(memoryStream, password);
        }

        private static void SaveWithOverwriting(XlsFile file, string path)
        {
            // Needed because the target is the workbook's existing path.
            file.AllowOverwritingFiles = true;
            file.Save(path);
        }

        /// <summary>
        /// Moves every old sheet that follows a non-old sheet to just after "Fact List" (or after
        /// the later of Cover Page and TOC). Each moved sheet is inserted straight after the
        /// anchor, so the moved sheets end up in reverse order. Example: [Cover Page, TOC, Fact
        /// List, T1, T1_Old, T2_Old] becomes [Cover Page, TOC, Fact List, T2_Old, T1_Old, T1].
        /// </summary>
        private static void MoveOldTablesAfterFactList(Stream fileStream)
        {
            // Maps each sheet name to its zero-based position in the sheets element, the numbering
            // that localSheetId uses.
            static IReadOnlyDictionary<string, uint> ToSheetIndexBySheetName(Sheets sheets) =>
                sheets.Elements<Sheet>()
                    .Select((sheet, index) => (sheet, index))
                    .ToDictionary(x => x.sheet.Name.Value, x => (uint) x.index);

            // Sheet-scoped defined names refer to sheets by position, so after reordering each
            // name is pointed at its sheet's new position.
            void ReplaceSheetIndices(DefinedNames definedNames, IReadOnlyDictionary<uint, uint> newIndexByOldIndex)
            {
                foreach (var definedName in
                         definedNames.Elements<DefinedName>().Where(dn => dn.LocalSheetId != null))
                {
                    definedName.LocalSheetId = newIndexByOldIndex[definedName.LocalSheetId];
                }
            }
            
            using var document = SpreadsheetDocument.Open(fileStream, isEditable: true);
            var sheets = document.WorkbookPart.Workbook.Sheets;
            var oldIndexBySheetName = ToSheetIndexBySheetName(sheets);
            var oldSheets = GetOldSheetsToMove(sheets);
          
            if (oldSheets.Any())
            {
                // Cover Page and TOC must both exist for this fallback; RestoreInfoSheets runs
                // before this.
                if (!oldIndexBySheetName.TryGetValue("Fact List", out var index))
                    index = Math.Max(oldIndexBySheetName["Cover Page"], oldIndexBySheetName["TOC"]);
                
                // The anchor is taken by position before any move; later moves insert after it,
                // not after the previously moved sheet.
                var anchor = sheets.ChildElements[(int) index];
                
                foreach (var sheet in oldSheets)
                {
                    sheets.RemoveChild(sheet);
                    sheets.InsertAfter(sheet, anchor);
                }

                var definedNames = document.WorkbookPart.Workbook.DefinedNames;
                
                if (definedNames != null) 
                {
                    var newSheetIndexBySheetName = ToSheetIndexBySheetName(sheets);

                    // Joins old and new positions through sheet names, which are unique within a
                    // workbook; e.g. T1 moving from 3 to 5 maps 3 to 5.
                    var newIndexByOldIndex = oldIndexBySheetName
                        .ToDictionary(
                            x => x.Value,
                            x => newSheetIndexBySheetName[x.Key]);

                    ReplaceSheetIndices(definedNames, newIndexByOldIndex);
                }
            }

            // Writes the reordered package back into the same stream that OpenXlsxFromStream then
            // reads.
            document.Save();
        }

        /// <summary>
        /// Old sheets already at the front of the workbook are left in place; only old sheets after
        /// the first non-old one are moved. The list is materialised because the moves change the
        /// element tree being read.
        /// </summary>
        private static IReadOnlyCollection<Sheet> GetOldSheetsToMove(Sheets sheetsNode) =>
            sheetsNode.Elements<Sheet>()
                .SkipWhile(s => s.Name.Value.Contains(OldSheetNameSuffix))
                .Where(s => s.Name.Value.Contains(OldSheetNameSuffix))
                .ToReadOnly();

        private static void UpdateCoverPage(
            XlsFile file,
            ExcelTemplateTableOfContents mergedToc,
            DpmTablesToExcelExporter dpmTablesToExcelExporter)
        {
            // Counts only non-old TOC entries: 5 entries, 2 of them "_Old", give 3.
            dpmTablesToExcelExporter.CreateCoverPageSheet(
                file,
                mergedToc.Entries.Count(e => !IsOldTableSheet(e.SheetName)),
                UpdateOptions);
        }

        private static void UpdateToc(
            XlsFile file,
            ExcelTemplateTableOfContents mergedToc,
            DpmTablesToExcelExporter dpmTablesToExcelExporter) =>
            dpmTablesToExcelExporter.CreateTableOfContentsSheet(file, mergedToc);

        /// <summary>
        /// Entries from this run come first, followed by those parsed from the workbook's current
        /// TOC sheet. Duplicates are dropped by the entry type's equality, then the TOC service
        /// reorders the result against the workbook.
        /// </summary>
        private ExcelTemplateTableOfContents GetMergedToc(
            ExcelTemplateTableOfContents updatedToc,
            XlsFile file)
        {
            var existingToc = _excelTemplateTableOfContentsService.Parse(file);

            var mergedToc = new ExcelTemplateTableOfContents(
                updatedToc.Entries
                    .Concat(existingToc.Entries)
                    .Distinct());

            return _excelTemplateTableOfContentsService.Reorder(mergedToc, file);
        }
        
        /// <summary>
        /// Copies the workbook into its own directory under a backup name that avoids existing
        /// files with the same extension, compared without extensions.
        /// </summary>
        private static void CreateBackup(string filePath)
        {
            var directoryPath = Path.GetDirectoryName(filePath);
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            var fileExtension = Path.GetExtension(filePath);

            var directoryInfo = new DirectoryInfo(directoryPath);
            var existingFileNames = directoryInfo.GetFiles($"*{fileExtension}").Select(f => Path.GetFileNameWithoutExtension(f.Name));

            var backupFileName = NextNameHelper.GetName(
                fileName,
                existingFileNames,
                string.Format(Resources.FileBackupNonNumberedPattern, "$0"),
                string.Format(Resources.FileBackupNumberedPattern, "$1", "$0"));

            File.Copy(filePath, Path.Combine(directoryPath, backupFileName + fileExtension));
        }

        private async Task AutoLinkAsync(IReadOnlyCollection<ITableEditor> tables, DataAdaptors.Common.Contracts.IGenericDataConnection connection)
        {
            // Regenerates named ranges for all given tables, not only those changed in this run.
            await _excelAutoLinkManager.GenerateNamedRangesOnSelectedTablesAsync(tables, true, connection);
        }

        private void ShowSummaryMessage(IReadOnlyCollection<ImportTemplateValidationResult> importTemplateValidationResults)
        {
            var missingCount = importTemplateValidationResults
                .Count(vr => vr.Status == ImportTemplateStatus.Missing);
            var invalidCount = importTemplateValidationResults
                .Count(vr => vr.Status == ImportTemplateStatus.Invalid);

            // The no-changes text is shown only when both counts are zero; for example, 2 missing
            // and 1 invalid fill the changes text with 2 and 1.
            var message = missingCount == 0 && invalidCount == 0
                ? Resources.UpdateImportTemplateNoChangesMessage
                : string.Format(Resources.UpdateImportTemplateHasChangesMessage, missingCount, invalidCount);

            _messageService.ShowInformation(message);
        }
    }
}
