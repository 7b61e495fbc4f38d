namespace Excel.Adaptors
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using Common.Enums;
    using Common.Helpers;
    using Common.Interfaces;
    using Data;
    using Data.Enums;
    using Data.Interfaces;
    using FlexCel.Core;
    using FlexCel.XlsAdapter;
    using Services.Contracts;
    using Services.Contracts.Data;
    using Services.Contracts.Mapping;
    using Services.Contracts.ReportVariables;
    using Services.Contracts.Tagging;
    using Services.Contracts.Validation;
    using Services.Interfaces;
    using Excel.Address;
    using TaxonomyData;
    using EnsureThat;
    using System.Linq;
    using Excel.Properties;
    using DataAdaptors.Common.BaseClasses;

    [LicensedAdaptor]
    public class ExcelAddressDataAdaptor : ExcelBaseDataAdaptor, IDataTagProvider
    {
        private readonly Func<ExcelAddressMultiAdaptorConfigurationViewModel> _excelAddressMultiAdaptorConfigurationViewModel;
        private readonly Func<ExcelAddressDataAdaptorConfigurationViewModel> _excelAddressDataAdaptorConfigurationViewModel;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;

        public ExcelAddressDataAdaptor(
            Func<ExcelAddressMultiAdaptorConfigurationViewModel> excelAddressMultiAdaptorConfigurationViewModel,
            Func<ExcelAddressDataAdaptorConfigurationViewModel> excelAddressDataAdaptorConfigurationViewModel,
            IExcelDataConnectionFactory excelDataConnectionFactory,
            IReportVariableService reportVariableService,
            IReportVariablesFactory reportVariablesFactory,
            IGenericDataObjectFactory genericDataObjectFactory,
            IDataService dataService,
            IMappingService mappingService,
            IValidationService validationService,
            DocumentSegments.Contracts.IRaSegmentHierarchyService segmentHierarchyService,
            IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService,
            ITagAnchorNamingService tagAnchorNamingService)
            : base(
                  genericDataObjectFactory,
                  reportVariableService,
                  reportVariablesFactory,
                  excelDataConnectionFactory,
                  dataService,
                  mappingService,
                  validationService,
                  segmentHierarchyService,
                  ratDocumentsRepository,
                  anchorPositionService)
        {
            Ensure.That(excelAddressMultiAdaptorConfigurationViewModel, nameof(excelAddressMultiAdaptorConfigurationViewModel)).IsNotNull();
            Ensure.That(excelAddressDataAdaptorConfigurationViewModel, nameof(excelAddressDataAdaptorConfigurationViewModel)).IsNotNull();
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();

            _excelAddressMultiAdaptorConfigurationViewModel = excelAddressMultiAdaptorConfigurationViewModel;
            _excelAddressDataAdaptorConfigurationViewModel = excelAddressDataAdaptorConfigurationViewModel;
            _tagAnchorNamingService = tagAnchorNamingService;
        }

        /// <summary>
        /// Overridden property to return the message for Data Connection is null.
        /// </summary>
        protected override string ExcelDataAdaptorConnectionNullMessage => Resources.ExcelAddressDataAdaptorConnectionNullMessage;

        /// <summary>
        /// Overridden property to return the message for Excel file not found.
        /// </summary>
        protected override string ExcelDataAdaptorFileNotFoundMessage => Resources.ExcelAddressDataAdaptorFileNotFoundMessage;

        /// <summary>
        /// Overridden property to return the message for Refresh Links Values if the process is not succcessful.
        /// </summary>
        protected override string ExcelDataAdaptorRefreshLinksValuesNotSuccessMessage => Resources.ExcelAddressRefreshLinksValuesNotSuccessMessage;

        /// <summary>
        /// Overridden property to return the messages for Refresh Links Values if the process is succcessful.
        /// </summary>
        protected override string ExcelDataAdaptorRefreshLinksValuesSuccessMessage => Resources.ExcelAddressRefreshLinksValuesSuccessMessage;

        /// <summary>
        /// Overridden method to process an item for Refresh Links Values
        /// </summary>
        /// <param name="document">RatDocument to process</param>
        /// <param name="statusItem">RefreshLinksStatusItem which will hold the status i.e. ErrorsFound, Status, PercentageComplete to update.</param>
        /// <param name="excelConnection">Excel connection to fetch the values</param>
        /// <param name="fileGroup">File group containing TagAnchors to refresh</param>
        /// <param name="itemCounter">Tag Anchor item counter for progress status bar</param>
        /// <param name="totalItems">Total Items to process for progress status bar</param>
        /// <param name="reportVariables">Report Variables</param>
        /// <param name="openedFile">Opened file</param>
        /// <param name="returnValue">RefreshLinksActionItem collection which holds the result of the refresh process</param>
        /// <param name="messages">MessageItem collection which holds the messages to be displayed for the process</param>
        /// <param name="isLiniarProgressUpdate">Specify whether the progress status is the last action</param>
        /// <param name="progressValueUpdateInterval">Progress status bar update interval value</param>
        /// <param name="connectionDivision">Connection Division to set the progress status bar to update progressively</param>
        /// <returns>The number of Tag Anchors processed</returns>
        protected override int ProcessItem(IRatDocument document, RefreshLinksStatusItem statusItem, ExcelDataConnection excelConnection, IGrouping<string, ITagAnchor> fileGroup, int itemCounter, int totalItems, List<IReportVariable> reportVariables, XlsFile openedFile, ConcurrentBag<RefreshLinksActionItem> returnValue, ConcurrentBag<MessageItem> messages, bool isLiniarProgressUpdate, int progressValueUpdateInterval, decimal connectionDivision)
        {
            excelConnection.Status = DataAdaptorStatus.Pass;
            // Each item in the group adds an equal share of this connection's share of the
            // progress bar. For example, a share of 40 over 8 anchors gives 5 per item. A group
            // with no items would divide by zero and throw before the loop starts.
            var increment = connectionDivision / fileGroup.ToList().Count;
            foreach (var item in fileGroup)
            {
                // The counter carries on from the value passed in, so progress and the "x of y"
                // message keep counting across file groups. The updated value is returned to the
                // caller.
                itemCounter++;
                statusItem.StatusMessage = string.Format(RefreshLinksValuesProgressMessage, itemCounter.ToString("N0", CultureInfo.CurrentUICulture), totalItems.ToString("N0", CultureInfo.CurrentUICulture));
                // The cell address is read before the try so that the catch block can name it in
                // its message. A missing key becomes an empty string, and the catch reports that
                // case with the address-null message.
                var cellAddress = item.Data.Configuration.ContainsKey("CellAddress") ? item.Data.Configuration["CellAddress"] : string.Empty;
                try
                {
                    // A missing "SheetName" key throws here, so the anchor is recorded as an error
                    // by the catch block below.
                    var sheetName = item.Data.Configuration["SheetName"];
                    if (excelConnection.SheetsInfo.ContainsName(sheetName))
                    {
                        // GetCellAddressValue passes its exceptions on, so a bad address or a
                        // failed read is handled by the catch block below.
                        string srcValue = GetCellAddressValue(openedFile, sheetName, cellAddress);
                        string tagString = item.Tags.FirstOrDefault();
                        string elementName = string.Empty;
                        string taxonomyId = string.Empty;
                        if (tagString != null)
                        {
                            // Only the first tag on the anchor is used to look up the element name
                            // and taxonomy. If the anchor has no tag, both stay empty.
                            IXbrlTag xbrlTag = document.XbrlTags.Find(tagString);
                            elementName = xbrlTag.ElementName;
                            taxonomyId = xbrlTag.TaxonomyId;
                        }
                        DataType type = ValidationService.GetTagDataType(item.Data.Type, taxonomyId);
                        bool isEnumerationOrQName = type == DataType.Enumeration || type == DataType.QName;
                        // In DPM documents the cell holds a list code, not a value. The code is
                        // converted to the enum member's value before the data object is built.
                        // When no member with a label is found, the raw cell text is kept.
                        if (document.IsDPMDocument)
                        {
                            //DPM the cell value is the code so we need to get the value to update the item 
                            if (isEnumerationOrQName)
                            {
                                EnumMember enumMember = GetEnumMember(item.Data.Type, srcValue, taxonomyId, elementName, document.IsDPMDocument);
                                if (enumMember != null && enumMember.Label != null)
                                {
                                    srcValue = enumMember.Value;
                                }
                            }
                        }

                        // A null result means the text could not be turned into a data object.
                        // That case is counted as an error below, and the item's stored value is
                        // left unchanged.
                        IGenericDataObject genericDataObject = GetReadValueDataObject(item.Data.Type, srcValue, item.Data, elementName, taxonomyId, document.IsDPMDocument);

                        if (genericDataObject != null)
                        {
                            item.Data.AdaptorLastReadValue = genericDataObject.Value;
                            item.Data.AdaptorStatus = DataAdaptorStatus.Pass;
                            // A change is recorded only when the converted value differs from the
                            // stored value. The comparison is ordinal string equality, so a number
                            // written differently counts as a change.
                            if (genericDataObject.Value != item.Data.Value)
                            {
                                returnValue.Add(new RefreshLinksActionItem()
                                {
                                    Action = RefreshLinksAction.UpdateValue,
                                    Anchor = item,
                                    ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(item, document),
                                    FullSegmentName = GetFullSegmentName(document.Id, item),
                                    AnchorRef = item.Id,
                                    FromValue = GetValue(document, isEnumerationOrQName, item.Data, taxonomyId, elementName),
                                    FromDataObj = item.Data,
                                    ToValue = GetValue(document, isEnumerationOrQName, genericDataObject, taxonomyId, elementName),
                                    ToDataObj = genericDataObject
                                });
                            }
                        }
                        else
                        {
                            messages.Add(GetMessageItem(document, item, string.Format(Resources.ExcelAddressDataAdaptorValueNullMessage, excelConnection.Name)));
                            // Each failed anchor raises the error count and marks the whole status
                            // item as having errors. Processing then moves on to the next anchor
                            // in the group.
                            statusItem.ErrorsFound++;
                            statusItem.Status = RefreshLinksStatus.AbortedOrDoneSomeErrors;
                        }

                        //DPM Setting last read value to edgar xbrl value. 
                        if (genericDataObject != null && !string.IsNullOrEmpty(genericDataObject.Value))
                        {
                            item.Data.AdaptorLastReadValue = genericDataObject.Value;
                        }
                    }
                    else
                    {
                        messages.Add(GetMessageItem(document, item, string.Format(Resources.ExcelAddressDataAdaptorSheetNotFoundMessage, sheetName, excelConnection.Name)));
                        statusItem.ErrorsFound++;
                        statusItem.Status = RefreshLinksStatus.AbortedOrDoneSomeErrors;
                    }

                    // Progress is updated after both successful and failed lookups, but not when
                    // an exception is caught. Rounding is away from zero, so 12.5 becomes 13.
                    statusItem.PercentageComplete = Convert.ToInt32(Math.Round(itemCounter * increment, MidpointRounding.AwayFromZero));
                }
                catch (Exception ex)
                {
                    // An empty address gets the resource message that names the connection. Any
                    // other failure names both the cell address and the connection.
                    string message = string.IsNullOrEmpty(cellAddress) ?
                        string.Format(Resources.ExcelAddressDataAdaptorAddressNullMessage, excelConnection.Name) :
                        $"An error occurred while retrieving value from excel for cell address [{cellAddress}] for connection [{excelConnection.Name}]";

                    messages.Add(GetMessageItem(document, item, message));
                    statusItem.ErrorsFound++;
                    statusItem.Status = RefreshLinksStatus.AbortedOrDoneSomeErrors;
                    // Only exceptions mark the anchor as Fail. A missing sheet or a null value
                    // adds a message but leaves AdaptorStatus as it was.
                    item.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                    BaseDataAdaptor.Logger.ErrorFormat("Excel Address Data Adaptor - Refresh Links Values -Exception at AnchorID={0}, Type={1}", item.Id, item.Data.Type);
                    BaseDataAdaptor.Logger.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", ex, ex.Message, ex.StackTrace);
                }
            }
            return itemCounter;
        }

        private string GetValue(IRatDocument document, bool isEnumerationOrQName, IGenericDataObject itemData, string taxonomyId, string elementName)
        {
            // For enumeration and QName types the stored value is shown by its enum label, or
            // formatted like other values when no member matches.
            if (isEnumerationOrQName)
            {
                EnumMember enumMember = GetEnumMember(itemData.Type, itemData.Value, taxonomyId, elementName, document.IsDPMDocument);

                if (enumMember != null)
                {
                    return enumMember.Label;
                }
            }

            return DataService.GetFormatCultureBasedValue(document.FormatCulture, itemData.Type, itemData.Value);
        }

        /// <summary>
        /// Overridden method to get the default data object.
        /// </summary>
        /// <param name="dataObject">IGenericDataObject to base the default IGenericDataObject.</param>
        /// <param name="type">Type of the tag to get the default IGenericDataObject.</param>
        /// <returns>An object that implements IGenericDataObject.</returns>
        public override IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            // These configuration keys are the ones ProcessItem reads back to find the cell:
            // "SheetName" and "CellAddress".
            string[] propertiesToAdd = new[] { "ConnectionId", "SheetName", "CellAddress" };
            return base.GetDataObject(dataObject, type, propertiesToAdd);
        }

        /// <summary>
        /// Overridden method to get the Info of the adaptor
        /// </summary>
        /// <returns>DataAdaptorInfo object details.</returns>
        public override DataAdaptorInfo GetInfo()
        {
            return base.GetInfo(Properties.Resources.ExcelAddressDataAdaptorGetInfoDisplayLabel, "Excel - Cell Address", "/GalveRia.Professional;component/src/Excel/Address/AdaptorResources.xaml", "excelAddress:", DataAdaptorOrder.ExcelAddress);
        }

        /// <summary>
        /// Overridden method to get the configuration view model of this instance
        /// </summary>
        /// <returns>A configuration view model instance</returns>
        public override ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return this._excelAddressDataAdaptorConfigurationViewModel();
        }

        /// <summary>
        /// Overridden method to get the configuration view model of this instance
        /// </summary>
        /// <returns>A configuration view model instance</returns>
        public override IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return this._excelAddressMultiAdaptorConfigurationViewModel();
        }

        /// <summary>
        /// Method which gets the value from the given cell address
        /// </summary>
        /// <param name="xlsFile">Excel file</param>
        /// <param name="sheetName">Name of the Sheet to find</param>
        /// <param name="cellAddress">Cell Address to retrieve the value</param>
        /// <returns>Value from the cell address</returns>
        internal string GetCellAddressValue(XlsFile xlsFile, string sheetName, string cellAddress)
        {
            // Any failure, such as an address that cannot be parsed or an unknown sheet name, is
            // passed on to the caller.
            var cellAddressObj = new TCellAddress(cellAddress);
            // Setting the active sheet changes the workbook's state. Calls that share the same
            // XlsFile must not overlap.
            xlsFile.ActiveSheetByName = sheetName;
            return FlexCelHelper.GetValue(xlsFile, xlsFile.ActiveSheet, cellAddressObj.Row, cellAddressObj.Col);
        }

        /// <summary>
        /// Method for getting the root node of Data Tagging panel item.
        /// </summary>
        /// <param name="document">IRatDocument to be passed.</param>
        /// <param name="refreshData">Specify whether to refresh the loaded Data fetched.</param>
        /// <returns>A list of TaxonomyNodeSlim instances</returns>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            // refreshData is not used. The root node is always built with the "excelAddress"
            // prefix.
            return this.GetDataTagRootNode(document, "excelAddress", "Cell Address", null);
        }

        public override string GetDefaultActualTypeName(string taxonomyNodeTypeName)
        {
            // Every node type maps to monetary here, whatever taxonomyNodeTypeName is passed in.
            return "xbrli:monetaryItemType";
        }

        /// <summary>
        /// Method for getting the tag data object from text value.
        /// </summary>
        /// <param name="type">Tag type.</param>
        /// <param name="text">Text from the selected.</param>
        /// <param name="document">IRatDocument.</param>
        /// <param name="taggingContext">TaggingContext to fetch the tag data object.</param>
        /// <param name="tagAnchor">ITagAnchor to be retrieved.</param>
        /// <param name="updateValue">Not used for this adaptor.</param>
        /// <returns>An object that implements IGenericDataObject.</returns>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            return this.GetDataTagDataObject(type, text, taggingContext, tagAnchor);
        }

        /// <summary>
        /// Method to check the data adaptor is opened for editing a Single data.
        /// </summary>
        /// <param name="taxonomyNodeType">Type of the taxonomy node</param>
        /// <returns>True if this DataAdaptor is able to edit the input match type, otherwise False.</returns>
        public override bool OpenSingleEdit(string taxonomyNodeType)
        {
            bool canEdit = false;
            // The match is by substring, so any node type containing either marker is accepted for
            // single edit.
            if (taxonomyNodeType.Contains("Adaptor>TypeIsConnection") || taxonomyNodeType.Contains("excelAddress:Adaptor"))
            {
                canEdit = true;
            }

            return canEdit;
        }

        /// <summary>
        /// Update the ITagAnchor values after the SingleEditDataAdaptor has returned and model updated.
        /// </summary>
        /// <param name="taxonomyNodeType">Type of the taxonomy node</param>
        /// <returns>True if update of model data is required; otherwise, false.</returns>
        public override bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            // Returning false tells the caller that the model does not need updating after a
            // single edit.
            return false;
        }
    }
}
