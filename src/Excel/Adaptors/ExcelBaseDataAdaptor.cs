using EnsureThat;
using FlexCel.XlsAdapter;
using log4net;
using Common.Enums;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.BaseClasses;
using DataAdaptors.Common.Contracts;
using DocumentSegments.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.ReportVariables;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Services.Interfaces;
using TaxonomyData;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Excel.Adaptors
{
    /// <summary>
    /// Excel base adaptor
    /// </summary>
    public abstract class ExcelBaseDataAdaptor : BaseDataAdaptor, IDataAdaptor
    {
        #region Variables

        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        protected readonly IReportVariableService ReportVariableService;
        protected readonly IReportVariablesFactory ReportVariablesFactory;
        protected readonly IExcelDataConnectionFactory ExcelDataConnectionFactory;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelBaseDataAdaptor"/> class.
        /// </summary>
        /// <param name="genericDataObjectFactory">The generic data object factory.</param>
        /// <param name="reportVariableService">The report variable service.</param>
        /// <param name="reportVariablesFactory">The report variables factory.</param>
        /// <param name="excelDataConnectionFactory">The excel data connection factory.</param>
        /// <param name="dataService">The data service.</param>
        /// <param name="mappingService">The mapping service.</param>
        /// <param name="validationService">The validation service.</param>
        /// <param name="segmentHierarchyService">The segment hierarchy service.</param>
        /// <param name="ratDocumentsRepository">The rat documents repository.</param>
        /// <param name="anchorPositionService">The anchor position service.</param>
        protected ExcelBaseDataAdaptor(IGenericDataObjectFactory genericDataObjectFactory,
            IReportVariableService reportVariableService,
            IReportVariablesFactory reportVariablesFactory,
            IExcelDataConnectionFactory excelDataConnectionFactory,
            IDataService dataService, IMappingService mappingService,
            IValidationService validationService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService)
            : base(dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository, anchorPositionService)
        {
            //set data
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(reportVariableService, nameof(reportVariableService)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();
            Ensure.That(excelDataConnectionFactory, nameof(excelDataConnectionFactory)).IsNotNull();

            _genericDataObjectFactory = genericDataObjectFactory;
            ReportVariableService = reportVariableService;
            ReportVariablesFactory = reportVariablesFactory;
            ExcelDataConnectionFactory = excelDataConnectionFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the refresh links values progress message.
        /// </summary>
        /// <value>
        /// The refresh links values progress message.
        /// </value>
        protected static string RefreshLinksValuesProgressMessage { get; } = Properties.Resources.RefreshLinksValuesProgressMessage;

        #endregion

        #region Method

        /// <summary>
        /// Gets the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>The data object.</returns>
        public abstract IGenericDataObject GetDataObject(IGenericDataObject dataObject, string typeName);

        /// <summary>
        /// Gets view model for managing single configuration.
        /// </summary>
        /// <returns>The single configuration view model instance.</returns>
        public abstract ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel();

        /// <summary>
        /// Gets view model for managing multiple configuration.
        /// </summary>
        /// <returns>The multiple configuration view model instance.</returns>
        public abstract IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel();

        /// <summary>
        /// Determines whether the edit for a particular instance should be enabled.
        /// </summary>
        /// <param name="taxonomyNodeType">Type of the taxonomy node.</param>
        /// <returns>
        ///   <c>true</c> if the edit should be enabled; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool OpenSingleEdit(string taxonomyNodeType);

        /// <summary>
        /// Update the data object for a particular type after the single configuration was modified.
        /// </summary>
        /// <param name="taxonomyNodeType">Type of the taxonomy node.</param>
        /// <returns>
        /// True - if was updated; otherwise false.
        /// </returns>
        public abstract bool UpdateAfterSingleEdit(string taxonomyNodeType);

        /// <summary>
        /// Excel Data Adaptor Refresh Links Values Not All Success Message
        /// </summary>
        protected abstract string ExcelDataAdaptorRefreshLinksValuesNotSuccessMessage { get; }

        /// <summary>
        /// Excel Data Adaptor Links Values Success Message
        /// </summary>
        protected abstract string ExcelDataAdaptorRefreshLinksValuesSuccessMessage { get; }

        /// <summary>
        /// Excel Data Adaptor Connection Null Message
        /// </summary>
        protected abstract string ExcelDataAdaptorConnectionNullMessage { get; }

        /// <summary>
        /// Excel Data Adaptor File Not Found Message
        /// </summary>
        protected abstract string ExcelDataAdaptorFileNotFoundMessage { get; }

        /// <summary>
        /// Refreshes links values.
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
        /// <param name="isLiniarProgressUpdate">if set to <c>true</c> [is liniar progress update].</param>
        /// <param name="progressValueUpdateInterval">The progress value update interval.</param>
        /// <param name="connectionDivision">The connection division.</param>
        /// <returns></returns>
        protected abstract int ProcessItem(IRatDocument document, RefreshLinksStatusItem statusItem,
            ExcelDataConnection excelConnection, IGrouping<string, ITagAnchor> fileGroup, int itemCounter, int totalItems,
            List<IReportVariable> reportVariables, XlsFile openedFile, ConcurrentBag<RefreshLinksActionItem> returnValue,
            ConcurrentBag<MessageItem> messages, bool isLiniarProgressUpdate, int progressValueUpdateInterval, decimal connectionDivision);

        /// <summary>
        /// Gets the default name of the actual type.
        /// </summary>
        /// <param name="taxonomyNodeTypeName">Name of the taxonomy node type.</param>
        /// <returns>The default actual type name.</returns>
        public abstract string GetDefaultActualTypeName(string taxonomyNodeTypeName);

        /// <summary>
        /// Refreshes the links values.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="statusItem">The status item.</param>
        /// <param name="anchorIdsToPerformRefreshLinksOn">The anchor ids to perform refresh links on.</param>
        /// <returns>
        /// The actions that represent the things that the document was updated with.
        /// </returns>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            //get the current messages
            var messages = new ConcurrentBag<MessageItem>();

            //make sure we only get the current docs objects once based on whether I am supposed to perform refresh links on all or some
            var currentDocObjects = GetCurrentDocObjects(document, anchorIdsToPerformRefreshLinksOn);

            //create the return value
            var returnValue = new ConcurrentBag<RefreshLinksActionItem>();

            // Counts every anchor selected for refresh. It drives both the progress mode and the
            // number shown in the closing message.
            var totalItems = currentDocObjects.Count;
            // Running count of processed anchors. ProcessItem receives it and returns the updated
            // count, so the order of groups carries it forward.
            var itemCounter = 0;

            //group by file name
            var xlsFilesAnchors = currentDocObjects.GroupBy(item => item.Data.Configuration["ConnectionId"]).ToList();

            //variables
            var reportVariables = ReportVariableService.GetReportVariables(false).ToList();

            //Liniar Update Progress
            bool isLiniarProgressUpdate = totalItems >= 100;

            //Get Progress Value Update Interval
            int progressValueUpdateInterval = GetProgressValueUpdateInterval(totalItems);

            // Each group holds the anchors that share one connection id. A group is handled as a
            // whole: processed by ProcessItem, or failed together when the connection or workbook
            // is missing.
            foreach (var fileGroup in xlsFilesAnchors)
            {
                // Group keys come from each anchor's "ConnectionId" configuration entry. A key
                // that matches no connection in the document leads to the no-connection branch
                // below, where every anchor in the group fails.
                var connection = document.Connections.Items.FirstOrDefault(co => co.UniqueId == fileGroup.Key);

                //The connection division
                var contectionDivision = 100 / (decimal)xlsFilesAnchors.Count;

                // The share of the bar given to each connection. Example: 3 groups give 33.33
                // each. It is only passed to ProcessItem; the failure branches count progress per
                // anchor instead.
                if (connection != null)
                {
                    //initialize the excel object.
                    var excelConnection = GetExcelConnection(connection);
                    // A null workbook is treated as file not found. The connection and all its
                    // anchors are marked failed, and the refresh goes on with the other
                    // connections.
                    var openedFile = excelConnection.ExcelWorkbook;
                    //file found
                    if (openedFile != null)
                    {
                        // Abstract step that reads the values. It fills returnValue and messages,
                        // updates statusItem, and must return the advanced item counter.
                        itemCounter = ProcessItem(document, statusItem,
                            excelConnection, fileGroup, itemCounter, totalItems,
                            reportVariables, openedFile, returnValue, messages,
                            isLiniarProgressUpdate, progressValueUpdateInterval, contectionDivision);
                    }
                    else
                    {
                        //don't fail
                        //file not found, mark all anchors as error
                        connection.Status = DataAdaptorStatus.Fail;
                        foreach (var tag in fileGroup)
                        {
                            // Assigns the same value twice. The effect is just a single set to
                            // Fail.
                            tag.Data.AdaptorStatus = tag.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                        }

                        // The format string gets the workbook file name as {0} and the number of
                        // affected anchors as {1}.
                        messages.Add(GetMessageItem(document, string.Format(ExcelDataAdaptorFileNotFoundMessage, excelConnection.GetFileName(), fileGroup.Count())));

                        statusItem.ErrorsFound += fileGroup.Count();
                        // One missing workbook sets the overall status to Failed, even if
                        // earlier groups succeeded. Later groups may change it again through
                        // ProcessItem.
                        statusItem.Status = RefreshLinksStatus.Failed;

                        //Update Percentage Complete progress
                        statusItem.PercentageComplete += isLiniarProgressUpdate ? fileGroup.Count() / progressValueUpdateInterval : fileGroup.Count() * progressValueUpdateInterval;
                    }
                }
                else
                {
                    //anchor with no connection is error
                    foreach (var tag in fileGroup)
                    {
                        // The connection id matched nothing, so each anchor is failed and gets its
                        // own message. This differs from the missing-file case, which adds a
                        // single message for the whole group.
                        tag.Data.AdaptorStatus = DataAdaptorStatus.Fail;
                        messages.Add(GetMessageItem(document, tag, ExcelDataAdaptorConnectionNullMessage));
                    }

                    statusItem.ErrorsFound += fileGroup.Count();
                    statusItem.Status = RefreshLinksStatus.Failed;

                    //Update Percentage Complete progress
                    statusItem.PercentageComplete += isLiniarProgressUpdate ? fileGroup.Count() / progressValueUpdateInterval : fileGroup.Count() * progressValueUpdateInterval;
                }
            }

            // With no anchors to refresh, the run counts as complete and fully successful. No
            // closing message is added, because the next check needs at least one anchor.
            if (xlsFilesAnchors.Count == 0)
            {
                //complete flag
                statusItem.PercentageComplete = 100;
                statusItem.Status = RefreshLinksStatus.Done;
            }

            //return the all done message
            if (currentDocObjects.Count > 0)
            {
                // Counts in the closing message are formatted with the document's culture. A
                // culture name the runtime does not recognise makes the CultureInfo constructor
                // throw.
                var ci = new CultureInfo(document.FormatCulture);

                // AbortedOrDoneSomeErrors still produces the success message. Only the remaining statuses,
                // such as Failed, give the message that includes the error count.
                if (statusItem.Status == RefreshLinksStatus.Done || statusItem.Status == RefreshLinksStatus.AbortedOrDoneSomeErrors)
                {
                    //success message
                    messages.Add(new MessageItem()
                    {
                        Category = MessageCategoryType.DataAdaptorRefreshSummary,
                        Date = DateTime.Now,
                        Status = MessageItemStatusEnum.Done,
                        Message = string.Format(ExcelDataAdaptorRefreshLinksValuesSuccessMessage, currentDocObjects.Count.ToString(ci.NumberFormat))
                    });
                }
                else
                {
                    //not success message
                    messages.Add(new MessageItem()
                    {
                        Category = MessageCategoryType.DataAdaptorRefreshSummary,
                        Date = DateTime.Now,
                        Status = MessageItemStatusEnum.NotSet,
                        Message = string.Format(ExcelDataAdaptorRefreshLinksValuesNotSuccessMessage, currentDocObjects.Count.ToString(ci.NumberFormat), statusItem.ErrorsFound.ToString(ci.NumberFormat))
                    });
                }
            }

            // Messages can be added from the concurrent bag in any order. Sorting by Date restores
            // the order in which they were created.
            SendMessages(messages.OrderBy(message => message.Date));

            // Copies the bag into a list, so callers get a fixed result rather than the live
            // concurrent bag.
            return returnValue.ToList();
        }

        /// <summary>
        /// Sets the default connection for the current document if none is selected at this point.
        /// </summary>
        /// <param name="returnObj">The generic data object.</param>
        /// <param name="connections">The connections.</param>
        /// <returns>
        /// The data object to return.
        /// </returns>
        public IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            //don't do anything here
            return returnObj;
        }

        /// <summary>
        /// Gets the name of the connection.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="connectionId">The connection id.</param>
        /// <returns></returns>
        protected string GetConnectionName(IRatDocument document, string connectionId)
        {
            // Returns an empty string, not null, when no connection has this id.
            return document.Connections.Items.Where(conn => conn.UniqueId == connectionId).Select(conn => conn.Name)
                .FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Gets the enum member.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="enumValueFetchedFromExcel">The enum value fetched from excel.</param>
        /// <param name="taxonomyId">The taxonomy id.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="isDPMdocument">if set to <c>true</c> [is dp mdocument].</param>
        /// <returns></returns>
        protected EnumMember GetEnumMember(string type, string enumValueFetchedFromExcel, string taxonomyId, string elementName, bool isDPMdocument)
        {
            // A null or empty cell value returns EnumMember.Empty without asking the validation
            // service.
            if (!string.IsNullOrEmpty(enumValueFetchedFromExcel))
            {
                // The trimmed cell text may match either a member's label or its value. It returns
                // null, not Empty, when nothing matches.
                return
                    ValidationService.GetEnumerationMembers(type, taxonomyId, elementName, isDPMdocument)
                        .FirstOrDefault(mem => mem.Label == enumValueFetchedFromExcel.Trim() || mem.Value == enumValueFetchedFromExcel.Trim());
            }

            return EnumMember.Empty;
        }
        /// <summary>
        /// Gets the current document anchor objects
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="anchorIdsToPerformRefreshLinksOn">The anchor ids to perform refresh links on.</param>
        /// <returns></returns>
        protected List<ITagAnchor> GetCurrentDocObjects(IRatDocument document, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            var returnValue = new List<ITagAnchor>();

            // A null id list means refresh every anchor owned by this adaptor type. An empty list
            // is passed on to the filtered lookup instead.
            if (anchorIdsToPerformRefreshLinksOn == null)
            {
                returnValue = document.TagAnchors.GetAnchorsByAdaptorType(this.GetType().FullName).ToList();
            }
            else
            {
                returnValue.AddRange(document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName, anchorIdsToPerformRefreshLinksOn));
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the excel connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The excel data connection.</returns>
        protected ExcelDataConnection GetExcelConnection(IGenericDataConnection connection)
        {
            return ExcelDataConnectionFactory.FromGenericConnection(connection);
        }

        /// <summary>
        /// Gets the read value data object.
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="value">The value.</param>
        /// <param name="fromDataObj">From data object.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="taxonomyId">The taxonomy id.</param>
        /// <param name="isDPMDocument">if set to <c>true</c> [is dpm document].</param>
        /// <returns>The return data object</returns>
        protected IGenericDataObject GetReadValueDataObject(string typeName, string value, IGenericDataObject fromDataObj, string elementName, string taxonomyId, bool isDPMDocument)
        {
            // Stays null when the value fails validation. Callers must handle a null result.
            IGenericDataObject returnValue = null;
            var typeTagDataType = ValidationService.GetTagDataType(fromDataObj.Type, taxonomyId);

            //if numeric then can't be null
            if (!isDPMDocument && typeTagDataType == DataType.Numeric && string.IsNullOrEmpty(value))
                value = "0";

            var dataType = ValidationService.GetTagDataType(fromDataObj.Type, taxonomyId);
            var valueTofetch = value;

            if (dataType == DataType.Enumeration || dataType == DataType.QName)
            {
                //replace value with QName corresponding to label (used for DPM documents)
                //no need to check for isDPMDocument here as GetQnameTechincalValueIfPresent
                //does all the checks and if it is for a non DPM document or for a type
                //which is not of DataType Enumeration, it will just pass the value.
                valueTofetch = ValidationService.GetQnameTechnicalValueIfPresent(typeName, elementName,
                    taxonomyId, isDPMDocument, value);
            }

            // Validation uses the converted technical value, not the raw text, so enumeration
            // labels are checked after being mapped to their QName.
            if (ValidationService.ValidateValue(string.Empty, valueTofetch, fromDataObj.Type, elementName, taxonomyId, isDPMDocument).IsValid)
            {
                returnValue = GetDataObject(null, string.Empty);
                // Copies from the source object before the value and formatted fields are set.
                // That order keeps the copy from overwriting the new value.
                returnValue.CopyDataFrom(fromDataObj);
                returnValue.Value = DataService.GetFormatCultureBasedValue(string.Empty, fromDataObj.Type, valueTofetch);
                returnValue.FormattedDisplayValue = ValidationService.GetFormattedValue(returnValue, taxonomyId, isDPMDocument, null);
                // The XBRL form is formatted in addition to the display form, so both always come
                // from the same stored value.
                returnValue.FormattedXbrlValue = ValidationService.GetFormattedValue(returnValue, taxonomyId, true, elementName, isDPMDocument, null);
            }

            return returnValue;
        }

        private IGenericDataObject CreateGenericDataObject(string type)
        {
            var returnValue = _genericDataObjectFactory.Create();
            // The adaptor type is the runtime subclass name. GetCurrentDocObjects and
            // RefreshReportVariables select anchors by this same name.
            returnValue.AdaptorType = GetType().FullName;
            returnValue.IsValueEnabled = false;
            returnValue.IsSourceScaleEnabled = true;
            returnValue.IsDestinationScaleEnabled = true;
            returnValue.IsSignificantDecimalsEnabled = true;
            returnValue.IsRoundingAdjustmentEnabled = true;
            returnValue.IsTransformationRuleEnabled = true;
            //the default is false (scales are NOT linked)
            returnValue.LinkSourceAndDestinationScale = false;
            returnValue.SupportsConfiguration = true;
            returnValue.Type = GetDefaultActualTypeName(type);

            return returnValue;
        }

        /// <summary>
        /// Gets the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="type">The type.</param>
        /// <param name="configurationNames">The configuration keys.</param>
        /// <returns>The generic data object that matches input parameters</returns>
        protected IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type, string[] configurationNames)
        {
            if (dataObject != null)
            {
                dataObject.AdaptorType = GetType().FullName;
                dataObject.IsValueEnabled = false;
                dataObject.IsSourceScaleEnabled = true;
                dataObject.IsDestinationScaleEnabled = true;
                dataObject.IsSignificantDecimalsEnabled = true;
                dataObject.IsRoundingAdjustmentEnabled = true;
                dataObject.IsTransformationRuleEnabled = true;
                //the default is false (scales are NOT linked)
                dataObject.LinkSourceAndDestinationScale = false;
                dataObject.SupportsConfiguration = true;

                // Clears any existing configuration and resets each named key to an empty string.
                // Settings already on a reused object are lost.
                dataObject.Configuration.Clear();
                foreach (var configName in configurationNames)
                {
                    // Configuration.Add is given each name in turn, so duplicate names must be
                    // avoided if the collection rejects repeated keys.
                    dataObject.Configuration.Add(configName, string.Empty);
                }

                return dataObject;
            }

            var returnValue = CreateGenericDataObject(type);
            foreach (var configName in configurationNames)
            {
                returnValue.Configuration.Add(configName, string.Empty);
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="displayName">Display Name.</param>
        /// <param name="adaptorName">Adaptor Name.</param>
        /// <param name="resourcesXaml"></param>
        /// <param name="tagPrefix"></param>
        /// <param name="displayOrder">The display order.</param>
        /// <returns>A DataAdaptorInfo object.</returns>
        protected DataAdaptorInfo GetInfo(string displayName, string adaptorName, string resourcesXaml, string tagPrefix, DataAdaptorOrder displayOrder)
        {
            // The connection provider's assembly-qualified name is what GetDataTagRootNode uses to
            // find this adaptor's connections.
            return new DataAdaptorInfo(displayName, adaptorName, "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png", resourcesXaml, GetType().FullName, true, true, true, typeof(ExcelConnectionProvider).AssemblyQualifiedName, tagPrefix, displayOrder, false);
        }

        /// <summary>
        /// Finds all anchors of this type linked to variables of the document and, if the variable has
        /// changed, updates the anchor configuration accordingly
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="variables">The variables.</param>
        /// <param name="configurationNames">The configuration names.</param>
        /// <returns>The ids of anchors with updated configuration</returns>
        protected IEnumerable<string> RefreshReportVariables(IRatDocument document, IReadOnlyCollection<IReportVariable> variables, string[] configurationNames)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(variables, nameof(variables)).IsNotNull();
            Ensure.That(configurationNames, nameof(configurationNames)).IsNotNull();

            var anchorsToUpdate = new List<string>();
            var anchors = document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName);
            var reportVariables = ReportVariableService.GetReportVariables(false).ToList();

            // Find all anchors of this type linked to variables
            foreach (var anchor in anchors)
            {
                foreach (var configurationName in configurationNames)
                {
                    // Reads the configuration by key, so every name in configurationNames must
                    // exist on every anchor of this type. A null result means the entry does not
                    // refer to a variable.
                    var anchorsReportVariable = ReportVariablesFactory.FromXml(anchor.Data.Configuration[configurationName], reportVariables);
                    if (anchorsReportVariable != null)
                    {
                        // The anchor is using a variable now find the corresponding variable
                        var currentVariable = variables.FirstOrDefault(v => anchorsReportVariable.Equals(v));

                        // If the variable, or its value, has been removed or changed, update the configuration of the anchor
                        if (currentVariable != null && anchorsReportVariable.Value != currentVariable.Value)
                        {
                            anchor.Data.Configuration[configurationName] = ReportVariablesFactory.ToXml(currentVariable);
                            // An anchor is listed once, even when several of its configuration
                            // entries change.
                            AddAnchorToUpdate(anchorsToUpdate, anchor.Id);
                        }
                    }
                }
            }

            return anchorsToUpdate;
        }

        /// <summary>
        /// Checks whether the adaptor anchors use a given configuration report variable
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="newVariable">The report variable we are chhecking for</param>
        /// <param name="refreshReportVariables">The configuration names of the adaptor report variables</param>
        /// <returns>Whether it is used or not</returns>
        protected bool CheckReportVariableUsed(IRatDocument document, IReportVariable newVariable, string[] refreshReportVariables)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            Ensure.That(newVariable, nameof(newVariable)).IsNotNull();
            Ensure.That(refreshReportVariables, nameof(refreshReportVariables)).IsNotNull();

            var used = false;
            var anchors = document.TagAnchors.GetConfigurableAnchorsByAdaptorType(GetType().FullName);
            var reportVariables = ReportVariableService.GetReportVariables(false).ToList();

            foreach (var anchor in anchors)
            {
                // Anchors with an empty configuration are skipped, so the key lookups below only
                // run on configured anchors.
                if (anchor.Data.Configuration.Any())
                {
                    foreach (var variable in refreshReportVariables)
                    {
                        var anchorsReportVariable = ReportVariablesFactory.FromXml(anchor.Data.Configuration[variable], reportVariables);
                        if (anchorsReportVariable != null && anchorsReportVariable.RootItemID == newVariable.RootItemID)
                        {
                            used = true;
                            // This break only leaves the loop over names. Remaining anchors are
                            // still scanned, although the result is already true.
                            break;
                        }
                    }
                }
            }

            return used;
        }

        /// <summary>
        /// Gets the data tag root node.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="displayLabel">The display label.</param>
        /// <param name="childNodes">The child nodes.</param>
        /// <returns>The taxonomy nodes</returns>
        protected List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, string prefix, string displayLabel, Dictionary<string, List<TaxonomyNodeSlim>> childNodes)
        {
            // The result is empty when the document has no Excel connections, and otherwise holds
            // a single header node.
            var returnValue = new List<TaxonomyNodeSlim>();

            //the header
            var header = new TaxonomyNodeSlim()
            {
                DisplayLabel = Properties.Resources.ExcelAutomationNodeDisplayLabel,
                IsUsable = false,
                IsAbstract = false,
                IsExpanded = false,
                Type = prefix + ":MainHeader"
            };

            //the connections (omit if there are no connections)
            var connectionConfigs = DataService.GetAvailableConnections(document, typeof(ExcelConnectionProvider).AssemblyQualifiedName).OrderBy(connection => connection.Name).ToList();

            // There are no connections in this document
            if (!connectionConfigs.Any()) return returnValue;

            // The tree has three levels: header, then connection, then type. Connections are
            // ordered by name.
            foreach (var connectionConfig in connectionConfigs)
            {
                //add the connection node
                var connectionNode = new TaxonomyNodeSlim()
                {
                    DisplayLabel = connectionConfig.Name,
                    Type = prefix + ":Adaptor>TypeIsConnection#" + connectionConfig.UniqueId,
                    Id = prefix + "_Adaptor>TypeIsConnection#" + connectionConfig.UniqueId,
                    IsAbstract = false,
                    IsUsable = false
                };

                //add the type node
                var typeNode = new TaxonomyNodeSlim()
                {
                    DisplayLabel = displayLabel,
                    Type = prefix + ":Adaptor#" + connectionConfig.UniqueId,
                    Id = prefix + "_Adaptor#" + connectionConfig.UniqueId,
                    IsAbstract = false,
                    IsUsable = true
                };

                // A non-null childNodes dictionary must hold an entry for every connection id, or
                // the indexer throws.
                if (childNodes != null)
                {
                    //get the child nodes from the input and add to the type node
                    var nodesToAdd = childNodes[connectionConfig.UniqueId];
                    typeNode.Children.AddRange(nodesToAdd);
                }

                //and to the connection node
                connectionNode.Children.Add(typeNode);

                //and to the header node
                header.Children.Add(connectionNode);
            }

            returnValue.Add(header);

            return returnValue;
        }

        /// <summary>
        /// Gets the data tag data object.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="text">The text.</param>
        /// <param name="taggingContext">The tagging context.</param>
        /// <param name="tagAnchor">The tag anchor.</param>
        /// <returns>
        /// The data object for requested.
        /// </returns>
        protected IGenericDataObject GetDataTagDataObject(string type, string text, TaggingContext taggingContext, ITagAnchor tagAnchor)
        {
            //pass the existing data object
            var existingDataObject = tagAnchor?.Data;
            // An existing anchor's data object is reused and handed to the subclass, instead of
            // always creating a new object.
            var returnValue = GetDataObject(existingDataObject, type);
            returnValue.Value = text;
            returnValue.TaggingContext = taggingContext;

            //get the connection id from the type
            var indexOfConnectionId = type.IndexOf('#');
            // Takes the text after the first '#' and keeps the part before the next '#'. Example:
            // "p:Adaptor#abc#x" gives "abc". With no '#' at all, IndexOf returns -1 and the whole
            // type string is used.
            var subConfigs = Regex.Split(type.Substring(indexOfConnectionId + 1), "#");
            returnValue.Configuration["ConnectionId"] = subConfigs[0];

            return returnValue;
        }

        /// <summary>
        /// Gets the name of the actual type.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="taxonomyNodeTypeName">Name of the taxonomy node type.</param>
        /// <returns>The actual type name.</returns>
        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            //the default
            if (dataObject != null) return dataObject.Type;

            //for the adaptor from the taxonomy the underlying type has a string suffix,
            //strip the suffix, find the named type
            //set the type of the returned object to the found type
            return GetDefaultActualTypeName(taxonomyNodeTypeName);
        }

        /// <summary>
        /// Gets the type icon.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>The type icon.</returns>
        public string GetTypeIcon(string typeName)
        {
            // The checks run in order and the first match wins. The connection check comes before
            // the named-range checks, so "Adaptor>TypeIsConnection" types always get the
            // connection icon.
            if (typeName.EndsWith(":MainHeader"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/Excel.png";
            }
            if (typeName.Contains("Adaptor>TypeIsConnection"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/Connection.png";
            }
            if (typeName.Contains("excelNamedRange:Adaptor>TypeIsSheet") || typeName.Contains("excelNamedRange:Adaptor#"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/Connected.png";
            }
            if (typeName.Contains("excelNamedRange:Adaptor>TypeIsDate"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/Date.png";
            }
            if (typeName.Contains("excelNamedRange:Adaptor>TypeIsText"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/String.png";
            }
            if (typeName.Contains("excelNamedRange:Adaptor>TypeIsMonetary"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/Money.png";
            }
            if (typeName.Contains("excelNamedRange:Adaptor>TypeIsDecimal"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/Decimal.png";
            }
            if (typeName.Contains("excelNamedRange:Adaptor>TypeIsInteger"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/Integer.png";
            }
            // "TypeIsInteger" is tested first and is contained in "TypeIsNonNegativeInteger", so
            // this branch is never reached for that type.
            if (typeName.Contains("excelNamedRange:Adaptor>TypeIsNonNegativeInteger"))
            {
                return "pack://application:,,,/GalveRia.Excel;component/Images/NonNegativeInt.png";
            }

            //the default
            return "pack://application:,,,/GalveRia.Excel;component/Images/Spread Sheet Green Chat.png";
        }

        /// <summary>
        /// Checks that the connection is not in use in the document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="connection">The connection.</param>
        /// <returns><c>true</c> if the connection is not in use; otherwise, <c>false</c>.</returns>
        bool IDataAdaptor.CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            // Explicit interface implementation that forwards the call to the base class.
            return base.CheckConnectionNotInUse(document, connection);
        }

        /// <summary>
        /// Gets the progress value update interval
        /// </summary>
        /// <param name="totalItems">The total items.</param>
        /// <returns></returns>
        private static int GetProgressValueUpdateInterval(int totalItems)
        {
            // Zero items returns 100 so callers never divide by zero. The method is only reached
            // with zero items when nothing is refreshed, and then no group uses the value.
            if (totalItems == 0)
            {
                //Liniar progress bar update
                return 100;
            }
            else if (totalItems < 100)
            {
                //Liniar progress bar update
                return 100 / totalItems;
            }

            // From 100 items up this is items per percent, using integer division. Example: 250
            // items give 2, so a group of 250 failed anchors adds 125 percent. Callers receive no
            // clamp here.
            return totalItems / 100;
        }

        /// <summary>
        /// Adds the anchor to an enumerable of anchors to update but won't allow duplicate anchors
        /// </summary>
        /// <param name="anchorsToUpdate">The anchors to update.</param>
        /// <param name="anchorId">The anchor identifier.</param>
        private void AddAnchorToUpdate(List<string> anchorsToUpdate, string anchorId)
        {
            // A linear search keeps the list free of duplicates. This stays cheap only for small
            // lists.
            if (!anchorsToUpdate.Contains(anchorId))
                anchorsToUpdate.Add(anchorId);
        }
        #endregion
    }
}
