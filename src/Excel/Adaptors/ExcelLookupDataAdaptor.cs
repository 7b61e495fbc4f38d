using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using Common;
using Common.Constants;
using Common.Enums;
using Common.Helpers;
using DataAdaptors.Common.BaseClasses;
using Data;
using Data.Enums;
using Data.Interfaces;
using DocumentSegments.Contracts;
using EnsureThat;
using Excel.Properties;
using FlexCel.XlsAdapter;
using Services.Application.Contracts;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.ReportVariables;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Services.Interfaces;
using TaxonomyData;

namespace Excel.Adaptors
{
    [LicensedAdaptor]
    public class ExcelLookupDataAdaptor : ExcelBaseDataAdaptor, IRefreshReportVariablesDataAdaptor, IDataTagProvider
    {
        private readonly Func<Lookup.ExcelLookupMultiAdaptorConfigurationViewModel> _excelLookupMultiAdaptorConfigurationViewModelFactory;
        private readonly Func<Lookup.ExcelLookupDataAdaptorConfigurationViewModel> _excelLookupDataAdaptorConfigurationViewModelFactory;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;

        /// <summary>
        /// List of ReportVariable names that are used for Refreshing Report Variables
        /// </summary>
        private readonly string[] _refreshReportVariables = { 
                                                               "SheetName",
                                                               "ColumnLookupText",
                                                               "RowLookupText"
                                                             };

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelLookupDataAdaptor" /> class.
        /// </summary>
        /// <param name="excelLookupMultiAdaptorConfigurationViewModelFactory">Factory function called to create an instance of
        /// <see cref="Lookup.ExcelLookupMultiAdaptorConfigurationViewModel" />. </param>
        /// <param name="excelLookupDataAdaptorConfigurationViewModelFactory">Factory function called to create an instance of
        /// <see cref="Lookup.ExcelLookupDataAdaptorConfigurationViewModel" />. </param>
        /// <param name="excelDataConnectionFactory">"Excel Data Adaptor - Lookup Table" Connection Object Factory </param>
        /// <param name="reportVariableService"><see cref="IReportVariableService"/> dependency</param>
        /// <param name="reportVariablesFactory"><see cref="IReportVariablesFactory"/> dependency</param>
        /// <param name="genericDataObjectFactory"><see cref="IGenericDataObjectFactory"/> dependency</param>
        /// <param name="dataService"><see cref="IDataService"/> dependency</param>
        /// <param name="mappingService"><see cref="IMappingService"/> dependency</param>
        /// <param name="validationService"><see cref="IValidationService"/> dependency</param>
        /// <param name="segmentHierarchyService"><see cref="IRaSegmentHierarchyService"/> dependency</param>
        /// <param name="ratDocumentsRepository"><see cref="IRatDocumentsRepository"/> dependency</param>
        /// <param name="anchorPositionService"><see cref="IAnchorPositionService"/> dependency</param>
        /// <param name="tagAnchorNamingService"><see cref="ITagAnchorNamingService" /> dependency </param>
        public ExcelLookupDataAdaptor(Func<Lookup.ExcelLookupMultiAdaptorConfigurationViewModel> excelLookupMultiAdaptorConfigurationViewModelFactory,
                                      Func<Lookup.ExcelLookupDataAdaptorConfigurationViewModel> excelLookupDataAdaptorConfigurationViewModelFactory,
                                      IExcelDataConnectionFactory excelDataConnectionFactory,
                                      IReportVariableService reportVariableService,
                                      IReportVariablesFactory reportVariablesFactory,
                                      IGenericDataObjectFactory genericDataObjectFactory,
                                      IDataService dataService,
                                      IMappingService mappingService,
                                      IValidationService validationService,
                                      IRaSegmentHierarchyService segmentHierarchyService,
                                      IRatDocumentsRepository ratDocumentsRepository,
                                      IAnchorPositionService anchorPositionService,
                                      ITagAnchorNamingService tagAnchorNamingService)
            : base(genericDataObjectFactory, reportVariableService, reportVariablesFactory, excelDataConnectionFactory,
                   dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository, anchorPositionService)
        {
            Ensure.That(() => excelLookupMultiAdaptorConfigurationViewModelFactory).IsNotNull();
            Ensure.That(() => excelLookupDataAdaptorConfigurationViewModelFactory).IsNotNull();
            Ensure.That(() => tagAnchorNamingService).IsNotNull();

            _excelLookupMultiAdaptorConfigurationViewModelFactory = excelLookupMultiAdaptorConfigurationViewModelFactory;
            _excelLookupDataAdaptorConfigurationViewModelFactory = excelLookupDataAdaptorConfigurationViewModelFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
        }

        /// <summary>
        /// Gets Excel Data Adaptor Connection Null error message
        /// </summary>
        protected override string ExcelDataAdaptorConnectionNullMessage => Resources.ExcelLookupDataAdaptorConnectionNullMessage;

        /// <summary>
        /// Gets Excel Data Adaptor File Not Found error message
        /// </summary>
        protected override string ExcelDataAdaptorFileNotFoundMessage => Resources.ExcelLookupDataAdaptorFileNotFoundMessage;

        /// <summary>
        /// Gets Excel Data Adaptor - Look Up Refresh Links Values Not Successful error message
        /// </summary>
        protected override string ExcelDataAdaptorRefreshLinksValuesNotSuccessMessage =>
            Resources.ExcelLookUpRefreshLinksValuesNotSuccessMessage;

        /// <summary>
        /// Gets Excel Data Adaptor - Look Up Refresh Links Values Successful message
        /// </summary>
        protected override string ExcelDataAdaptorRefreshLinksValuesSuccessMessage => Resources.ExcelLookUpRefreshLinksValuesSuccessMessage;

        /// <summary>
        /// Process each items
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="statusItem">The status item.</param>
        /// <param name="excelConnection">The excel connection.</param>
        /// <param name="fileGroup">The file group.</param>
        /// <param name="itemCounter">The item counter.</param>
        /// <param name="totalItems">The total items.</param>
        /// <param name="reportVariables">The report variables.</param>
        /// <param name="openedFile">The opened file.</param>
        /// <param name="returnValue">The return value.</param>
        /// <param name="messages">The messages.</param>
        /// <param name="isLiniarProgressUpdate">If true, processing progress update in a liniar way</param>
        /// <param name="progressValueUpdateInterval">Update progress every progressValueUpdateInterval</param>
        /// <param name="connectionDivision">Get overall connection map progress</param>
        /// <returns>
        ///     Number of items counter
        /// </returns>
        protected override int ProcessItem(IRatDocument document, RefreshLinksStatusItem statusItem, ExcelDataConnection excelConnection,
                                           IGrouping<string, ITagAnchor> fileGroup, int itemCounter, int totalItems,
                                           List<IReportVariable> reportVariables, XlsFile openedFile, ConcurrentBag<RefreshLinksActionItem> returnValue,
                                           ConcurrentBag<MessageItem> messages, bool isLiniarProgressUpdate, int progressValueUpdateInterval,
                                           decimal connectionDivision)
        {
            excelConnection.Status = DataAdaptorStatus.Pass;

            // Group anchors by sheet name
            var groupItems = fileGroup.GroupBy(fileItem =>
            {
                // The grouping key uses the sheet name after report variables are resolved, so
                // anchors that name the same sheet through different variables fall into one
                // group. The raw ColumnLookupRow and RowLookupColumn text is part of the key, so
                // each group shares one pair of heading positions.
                var sheetNameItem = ReportVariablesFactory.FromXml(fileItem.Data.Configuration["SheetName"], reportVariables);
                                                                      
                return new { SheetName = sheetNameItem?.Value,
                             ColumnLookupRow = fileItem.Data.Configuration["ColumnLookupRow"],
                             RowLookupColumn = fileItem.Data.Configuration["RowLookupColumn"] };
            });

            // This counts every anchor in the file group, not the sheet groups. Each anchor's
            // share of the connection's progress is derived from it.
            var fileGroupCount = fileGroup.ToList().Count;

            // For each item in List
            foreach (var subItem in groupItems)
            {
                // The counter advances once per sheet group, not once per anchor. The count
                // returned to the caller therefore grows by the number of distinct sheet, row and
                // column combinations.
                itemCounter++;
                // Update Status Message with item counter
                statusItem.StatusMessage = string.Format(RefreshLinksValuesProgressMessage, itemCounter.ToString("N0", CultureInfo.CurrentUICulture),
                                                         totalItems.ToString("N0", CultureInfo.CurrentUICulture));

                // This is the progress share per anchor. For example, a connection division of 50
                // split over 10 anchors gives 5, so with a counter of 4 the status shows 20
                // percent.
                var divisionSubConnection = connectionDivision / fileGroupCount;

                // An empty sheet name fails every anchor in the group together. The reading steps
                // below are skipped for all of them.
                if (string.IsNullOrEmpty(subItem.Key.SheetName))
                {
                    AddErrorMessages(document, statusItem, messages, subItem,
                                     string.Format(Resources.ExcelLookupDataAdaptorSheetNullMessage, excelConnection.Name));

                    continue;
                }

                int rowLookupColumn;

                // RowLookupColumn must parse as an integer. It is the column that holds the row
                // headings. Text such as "B" fails here and marks the whole group as an error.
                if (!int.TryParse(subItem.Key.RowLookupColumn, out rowLookupColumn))
                {
                    AddErrorMessages(document, statusItem, messages, subItem, Resources.ExcelLookupDataAdaptorWrongRowLookupColumn);

                    continue;
                }

                int columnLookupRow;

                // ColumnLookupRow must parse as an integer. It is the row that holds the column
                // headings.
                if (!int.TryParse(subItem.Key.ColumnLookupRow, out columnLookupRow))
                {
                    AddErrorMessages(document, statusItem, messages, subItem, Resources.ExcelLookupDataAdaptorWrongColumnLookupRow);

                    continue;
                }
                
                // The heading cells are read once per group and shared by every anchor in it. This
                // is valid because the group key fixes the sheet and both heading positions.
                var collectionColumnCells = FlexCelHelper.GetAllColumnCells(openedFile, subItem.Key.SheetName, rowLookupColumn);
                var collectionRowCells = FlexCelHelper.GetAllRowCells(openedFile, subItem.Key.SheetName, columnLookupRow);

                // Get the value of DataObject
                foreach (var item in subItem)
                {
                    try
                    {
                        // Default value is null
                        string value = null;
                        // Each anchor resolves its own lookup texts, because these differ between
                        // anchors in the same group even when the sheet is shared.
                        var sheetName = ReportVariablesFactory.FromXml(item.Data.Configuration["SheetName"],
                                                                       reportVariables);
                        var columnLookupText = ReportVariablesFactory.FromXml(item.Data.Configuration["ColumnLookupText"],
                                                                              reportVariables);
                        var rowLookupText = ReportVariablesFactory.FromXml(item.Data.Configuration["RowLookupText"],
                                                                           reportVariables);

                        // Missing variables become empty strings here. Only the null check below
                        // decides whether the lookup runs.
                        var sheetNameValue = sheetName == null ? string.Empty : sheetName.Value;
                        var columnLookupTextValue = columnLookupText == null ? string.Empty : columnLookupText.Value;
                        var rowLookupTextValue = rowLookupText == null ? string.Empty : rowLookupText.Value;
                        
                        // If any of the three settings resolves to null, the anchor is reported as
                        // unconfigured and no cell is read.
                        if (sheetName != null && columnLookupText != null && rowLookupText != null)
                        {
                            // check if sheet exists
                            if (excelConnection.SheetsInfo.ContainsName(sheetNameValue))
                            {
                                // get value
                                value = GetLookupValue(openedFile, collectionColumnCells, collectionRowCells,
                                                                sheetNameValue, columnLookupTextValue, rowLookupTextValue);

                                
                                // Get data tag - element name
                                string tag = item.Tags.DefaultIfEmpty(null).First();
                                // These stay empty when the anchor carries no tag. The type and
                                // enumeration lookups then run without a taxonomy id or element
                                // name.
                                string sElementName = string.Empty;
                                string sTaxonomyId = string.Empty;
                                if (tag != null)
                                {
                                    // Only the first tag on the anchor supplies the element name
                                    // and taxonomy id.
                                    var xbrlTag = document.XbrlTags.Find(tag);
                                    sElementName = xbrlTag.ElementName;
                                    sTaxonomyId = xbrlTag.TaxonomyId;
                                }

                                // Check if the data tag is an enumeration type
                                // If so, recheck the value from the cell to in case it contains the Enumeration value, not the lable value
                                var dpmPointDataType = ValidationService.GetTagDataType(item.Data.Type, sTaxonomyId);
                                // Both single and set enumerations are handled as enumerations.
                                // This choice also decides below whether the displayed values are
                                // labels or formatted values.
                                bool isEnumeration = (dpmPointDataType == DataType.QName || dpmPointDataType == DataType.Enumeration);
                                
                                // Check if this is regulatory and data tag element is enumeration type
                                if (document.IsDPMDocument)
                                {
                                    if (isEnumeration)
                                    {
                                        // In regulatory documents a cell may hold an enumeration
                                        // label. When a member is matched, its value replaces the
                                        // label, so the later lookup in the data tag store reports
                                        // it as matched. When nothing matches, the cell text is
                                        // kept and shows as unmatched.
                                        var enumMember = this.GetEnumMember(item.Data.Type, value, sTaxonomyId, sElementName, document.IsDPMDocument);

                                        // If match enum, change it to enum value, so that the GetEnumMember() on datatagstore will mark it as matched
                                        // If not match, the GetEnumMember() on datatagstore will return as unmatched and will display the original value
                                        if (enumMember?.Label != null)
                                        {
                                            value = enumMember.Value;
                                        }
                                    }
                                }

                                // The read value is converted into a data object of the anchor's
                                // type. Its value, not the raw cell text, is what gets compared
                                // and stored.
                                var readValue = this.GetReadValueDataObject(item.Data.Type, value, item.Data, sElementName, sTaxonomyId, document.IsDPMDocument);

                                value = readValue.Value;

                                if (readValue != null)
                                {
                                    // The last read value and the executed status are recorded
                                    // even when nothing differs, so the anchor reflects the latest
                                    // read.
                                    item.Data.AdaptorLastReadValue = readValue.Value;
                                    item.Data.AdaptorStatus = DataAdaptorStatus.Pass;

                                    // Compare Values and add actionItem if different
                                    // we need to be checking the DataTag Store data not the Document version
                                    if (readValue.Value != item.Data.Value)
                                    {
                                        // An action is queued only when the converted value
                                        // differs from the anchor's current data value.
                                        // Enumerations display member labels for both sides. Other
                                        // types are formatted with the document's format culture.
                                        returnValue.Add(new RefreshLinksActionItem
                                        {
                                            Action = RefreshLinksAction.UpdateValue,
                                            Anchor = item,
                                            ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(item, document),
                                            FullSegmentName = GetFullSegmentName(document.Id, item),
                                            AnchorRef = item.Id,
                                            FromValue = !isEnumeration
                                            ? DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, item.Data.Value)
                                            : GetEnumMember(item.Data.Type, item.Data.Value, sTaxonomyId, sElementName, document.IsDPMDocument)?.Label ?? item.Data.Value,
                                            FromDataObj = item.Data,
                                            ToValue = !isEnumeration ? DataService.GetFormatCultureBasedValue(document.FormatCulture, item.Data.Type, readValue.Value)
                                            : GetEnumMember(item.Data.Type,
                                                            value, sTaxonomyId, sElementName, document.IsDPMDocument)?.Label ?? value,
                                            ToDataObj = readValue
                                        });
                                    }
                                }
                                else
                                {
                                    // A null data object is reported as a per-anchor error and
                                    // marks the whole run as failed.
                                    var errorMessage = string.Format(Resources.ExcelLookupDataAdaptorValueNullMessage, excelConnection.Name);
                                    messages.Add(GetMessageItem(document, item, errorMessage));
                                    statusItem.ErrorsFound++;
                                    statusItem.Status = RefreshLinksStatus.Failed;
                                }
                            }
                            else
                            {
                                // The sheet name does not exist in Excel workbook, report error to the message box
                                messages.Add(GetMessageItem(document, item, string.Format(Resources.ExcelLookUpDataAdaptorSheetNotFoundMessage,
                                                                                          sheetNameValue, excelConnection.Name)));
                                // A sheet that is missing from the workbook fails only this
                                // anchor. Other anchors in the same group still run.
                                statusItem.ErrorsFound++;
                                statusItem.Status = RefreshLinksStatus.Failed;
                            }

                            // Progress is rounded half away from zero. For example, 12.5 becomes
                            // 13.
                            statusItem.PercentageComplete = Convert.ToInt32(Math.Round((itemCounter * divisionSubConnection),
                                                                            MidpointRounding.AwayFromZero));

                        }
                        else
                        {
                            var errorMessage = string.Format(Resources.ExcelLookupDataAdaptorCriteriaNotsetMessage, excelConnection.Name);
                            messages.Add(GetMessageItem(document, item, errorMessage));
                            statusItem.ErrorsFound++;
                            // An unconfigured anchor forces progress to 100, the same as a
                            // group-level error.
                            statusItem.PercentageComplete = 100;
                            statusItem.Status = RefreshLinksStatus.Failed;
                        }

                        // Only a non-empty result overwrites the last read value. An empty or null
                        // read leaves the previous value in place.
                        if (!string.IsNullOrEmpty(value))
                        {
                            item.Data.AdaptorLastReadValue = value;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Log any errors
                        var validationErrorMessage = string.Format(Resources.ExcelLookUpDataAdaptorErrorFetchingValueMessage,
                                                                   excelConnection.Name);
                        // Any failure while reading one anchor is logged and counted against that
                        // anchor alone. The loop then continues with the next anchor.
                        messages.Add(GetMessageItem(document, item, validationErrorMessage));
                        statusItem.ErrorsFound++;
                        statusItem.Status = RefreshLinksStatus.Failed;
                        item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                        Logger.ErrorFormat("Excel Lookup Data Adaptor - Refresh Links Values -Exception at AnchorID={0}, Type={1}", item.Id, item.Data.Type);
                        Logger.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);
                    }
                }                
            }

            // The caller continues counting from this value for the next file group.
            return itemCounter;

        }

        /// <summary>
        /// Gets the data object associated with the alignment mode, connection id, sheet name, 
        /// column lookup row, column lookup text, row lookup column and row lookup text for the Excel Data Adaptor.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="type">Anchor type.</param>
        /// <returns>
        /// 	<see cref="IGenericDataObject" /> containing the data and information about how to fetch the value for the Data Tag.
        /// </returns>
        public override IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            // These keys are the configuration settings stored on each tag. The refresh code reads
            // SheetName, ColumnLookupRow, ColumnLookupText, RowLookupColumn and RowLookupText by
            // these names.
            var configurationSettings = new[]
                                            {
                                                "ConnectionId",
                                                "SheetName",
                                                "ColumnLookupRow",
                                                "ColumnLookupText",
                                                "RowLookupColumn",
                                                "RowLookupText",
                                            };

            return GetDataObject(dataObject, type, configurationSettings);
        }

        /// <summary>
        /// Gets the information about the Data Adaptor.  This information will be displayed within the ui.
        /// </summary>
        /// <returns>GetInfo</returns>
        public override DataAdaptorInfo GetInfo()
        {
            // The "excelLookUp:" prefix ties taxonomy nodes to this adaptor. OpenSingleEdit and
            // GetDataTagRootNode rely on the same name.
            return GetInfo(Resources.ExcelLookupDaraAdaptorGetInfoDisplayLabel, "Excel - Lookup Table",
                           "/GalveRia.Professional;component/src/Excel/Lookup/AdaptorResources.xaml", "excelLookUp:", DataAdaptorOrder.ExcelLookup);
        }

        /// <summary>
        /// Gets the ViewModel that will be displayed to configure a single instance of the DataAdaptor
        /// </summary>
        /// <returns>GetSingleConfigurationViewModel</returns>
        public override ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _excelLookupDataAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Gets a view model that contains the ui to configure the adaptor to create multiple data tags.
        /// </summary>
        /// <returns>GetMultiConfigurationViewModel</returns>
        public override IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _excelLookupMultiAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Gets the default actual type that will be used for Xbrl Tag instances created by this adaptor.
        /// </summary>
        /// <param name="taxonomyNodeTypeName">Name of the taxonomy node type.</param>
        /// <returns> GetDefaultActualTypeName</returns>
        public override string GetDefaultActualTypeName(string taxonomyNodeTypeName)
        {
            // Every tag created by this adaptor defaults to the monetary type, whatever node type
            // is passed in.
            return "xbrli:monetaryItemType";
        }

        /// <summary>
        /// Indicates whether the specified taxonomy node type should open in a UI use after selection.
        /// </summary>
        /// <param name="taxonomyNodeType">Type of the taxonomy node.</param>
        /// <returns>OpenSingleEdit</returns>
        public override bool OpenSingleEdit(string taxonomyNodeType)
        {
            // Only node types containing "excelLookUp:Adaptor" open the single edit view. The test
            // is case-sensitive.
            return taxonomyNodeType.Contains("excelLookUp:Adaptor");
        }

        /// <summary>
        /// Indicates whether we need to update the tag anchor after it has been edited using the popup
        /// </summary>
        /// <param name="taxonomyNodeType">Type of the taxonomy node.</param>
        /// <returns>UpdateAfterSingleEdit</returns>
        public override bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            // An anchor is never updated after the single edit popup closes.
            return false;
        }

        /// <summary>
        /// Runs the refresh report variables Data Adaptor method for the specified <see cref="IRatDocument" />
        /// </summary>
        /// <param name="document">The <see cref="IRatDocument" /></param>
        /// <param name="variables">A collection of <see cref="IReportVariable" /> to refresh.</param>
        /// <returns>An <see cref="IEnumerable{String}" /> error messages, or empty if successful</returns>
        public IEnumerable<string> RefreshReportVariables(IRatDocument document, IReadOnlyCollection<IReportVariable> variables)
        {
            // Only SheetName, ColumnLookupText and RowLookupText are refreshed from report
            // variables. The numeric heading positions are not.
            return RefreshReportVariables(document, variables, _refreshReportVariables);
        }

        /// <summary>
        /// Returns whether the specified <see cref="IReportVariable" /> is used by any tag for the specified <see cref="IRatDocument" />.
        /// </summary>
        /// <param name="document">The document to test</param>
        /// <param name="variable">The variable being tested</param>
        /// <returns>True if the specified <see cref="IReportVariable" /> is used by any tag for the specified GalveRia document.</returns>
        public bool CheckReportVariableUsed(IRatDocument document, IReportVariable variable)
        {
            return CheckReportVariableUsed(document, variable, _refreshReportVariables);
        }

        /// <param name="document"></param>
        /// <param name="refreshData">Specially to support bulk import, to notify clear the data require reload</param>
        /// <returns>GetDataTagRootNode</returns>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            // The refreshData flag has no effect on this adaptor's root node.
            return GetDataTagRootNode(document, "excelLookUp", "Lookup Table", null);
        }

        /// <summary>
        /// Returns an IGenericDataObject with the appropriate DataAdaptor properties set include DataAdaptor value.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="text">The Value of the TextBlock that represents the taxonomyNode in the tree.</param>
        /// <param name="document">The document.</param>
        /// <param name="taggingContext">The Taggingcontext</param>
        /// <param name="tagAnchor">The DataObject.</param>
        /// <param name="updateValue"></param>
        /// <returns><see cref="IGenericDataObject" /> data object.</returns>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document,
                                                       TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            return GetDataTagDataObject(type, text, taggingContext, tagAnchor);
        }

        /// <summary>
        ///     Get value from the cell according to the column lookup row and row lookup columns
        /// </summary>
        /// <param name="xlsFile">The xls file.</param>
        /// <param name="listOfColumnCellInfo">The collection of column cells</param>
        /// <param name="listOfRowCellInfo">The collection of row cells</param>
        /// <param name="sheetName">The sheet name.</param>     
        /// <param name="columnLookuptext">Column lookup text</param>
        /// <param name="rowLookuptext">Row lookup text</param>
        /// <returns>Value at specified cell</returns>
        internal string GetLookupValue(XlsFile xlsFile, List<CellInfo> listOfColumnCellInfo, List<CellInfo> listOfRowCellInfo, string sheetName, string columnLookuptext, string rowLookuptext)
        {
            // An empty string is returned whenever the lookup fails. Callers cannot tell a failed
            // lookup from an empty cell.
            var lookupValue = string.Empty;

            // Every exception raised while activating the sheet or reading the cell is swallowed,
            // and the value stays empty.
            try
            {
                // Activate the sheet by its name
                xlsFile.ActiveSheetByName = sheetName;

                // Row headings are matched down the lookup column and column headings along the
                // lookup row. An index of 0 means the text was not found.
                var rowIndex = GetRowIndex(listOfColumnCellInfo, rowLookuptext);
                var columnIndex = GetColumnIndex(listOfRowCellInfo, columnLookuptext);

                lookupValue = FlexCelHelper.GetValue(xlsFile, xlsFile.ActiveSheet, rowIndex, columnIndex); 
            }
            catch
            {
            }

            return lookupValue;
        }
        
        /// <summary>
        /// Adds the error messages
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="statusItem">The status item.</param>
        /// <param name="messages">The messages.</param>
        /// <param name="subItem">The sub item.</param>
        /// <param name="message">The message.</param>
        private void AddErrorMessages(IRatDocument document, RefreshLinksStatusItem statusItem, ConcurrentBag<MessageItem> messages,
                                      IEnumerable<ITagAnchor> subItem, string message)
        {
            // The sequence is materialised once so that the messages, the status update and the
            // error count all use the same anchors.
            var subItems = subItem as ITagAnchor[] ?? subItem.ToArray();

            foreach (var item in subItems)
            {
                messages.Add(GetMessageItem(document, item, message));
            }

            subItems.ToList()
                    .ForEach(valueItem => { valueItem.Data.AdaptorStatus = DataAdaptorStatus.Fail; });

            // Every anchor in the group counts as one error, and the run is marked failed at 100
            // percent.
            statusItem.ErrorsFound += subItems.Length;
            statusItem.PercentageComplete = 100;
            statusItem.Status = RefreshLinksStatus.Failed;
        }

        /// <summary>
        /// Gets the index of the row.
        /// </summary>
        /// <param name="collectionCells">The collection cells.</param>
        /// <param name="cellValueToFind">The value.</param>
        /// <returns>Row Index</returns>
        private int GetRowIndex(List<CellInfo> collectionCells, string cellValueToFind)
        {
            var rowIndex = 0;

            // The match ignores case using the current culture's lowercasing. When several
            // headings match, the one with the lowest row wins.
            var cells = collectionCells.Where(cell => cell.CellValue.ToLower() == cellValueToFind.ToLower()).Select(cell => cell).OrderBy(cell => cell.RowIndex);

            if (cells.Any())
            {
                // The cell's row index is passed through unchanged, and 0 remains the value when
                // nothing matches.
                rowIndex = int.Parse(cells.First().RowIndex.ToString());
            }

            return rowIndex;
        }

        /// <summary>
        /// Gets the index of the column.
        /// </summary>
        /// <param name="collectionCells">The collection cells.</param>
        /// <param name="cellValueToFind">The value.</param>
        /// <returns>Column Index</returns>
        private int GetColumnIndex(List<CellInfo> collectionCells, string cellValueToFind)
        {
            var columnIndex = 0;

            // The match ignores case using the current culture's lowercasing. A result of 0 means
            // no heading matched.
            var cells = collectionCells.Where(cell => cell.CellValue.ToLower() == cellValueToFind.ToLower()).Select(cell => cell).OrderBy(cell => cell.ColumnIndex);

            if (cells.Any())
            {
                // The index is taken from the first match in collection order, not from the
                // ordered sequence above.
                var index = collectionCells.Where(cell => cell.CellValue.ToLower() == cellValueToFind.ToLower()).Select(cell => cell.ColumnIndex);

                columnIndex = int.Parse(index.First().ToString());
            }

            return columnIndex;
        }
    }
}
