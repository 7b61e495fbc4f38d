/*
 * Reads the values of Excel named ranges into tagged document anchors, and builds the tree of
 * named ranges that users tag from. GetDataTagRootNode turns the workbook-scoped and sheet-scoped
 * ranges of each Excel connection into nodes. Each node's Type string packs a marker, the
 * connection id, the range name, the range value and the sheet name, separated by '#'.
 * GetDataTagDataObject later splits that string back into the ConnectionId, Scope and Prefix
 * configuration entries. During a refresh, ProcessItem reads those entries for the anchors of one
 * connection in parallel and looks up prefix plus name in the matching scope. It queues an update
 * action only when the converted value differs from the stored one.
 */
namespace Excel.Adaptors
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using Address;

    using Common;
    using Common.Collections;
    using Common.Enums;
    using Common.Helpers;

    using Data;
    using Data.Enums;
    using Data.Interfaces;

    using DataAdaptors.Common.BaseClasses;
    using DataAdaptors.Common.Contracts;

    using DocumentSegments.Contracts;

    using Excel.NamedRange;
    using Excel.Properties;

    using EnsureThat;

    using FlexCel.XlsAdapter;

    using NamedRange;

    using Services.Contracts;
    using Services.Contracts.Data;
    using Services.Contracts.Mapping;
    using Services.Contracts.ReportVariables;
    using Services.Contracts.Tagging;
    using Services.Contracts.Validation;
    using Services.Interfaces;

    using TaxonomyData;

    /// <summary>
    /// Excel named-range adaptor: it supplies the per-anchor refresh step, the message resources
    /// and the tag tree on top of the shared Excel adaptor base. It also lets report variables used
    /// in the Name and Prefix settings be refreshed or checked for use.
    /// </summary>
    [LicensedAdaptor]
    public class ExcelNamedRangeDataAdaptor : ExcelBaseDataAdaptor, IRefreshReportVariablesDataAdaptor, IDataTagProvider
    {
        #region Constructors and Destructors
        /// <summary>
        /// Factory for the view model used when several anchors are configured at once;
        /// GetMultiConfigurationViewModel calls it each time one is requested.
        /// </summary>
        private readonly Func<ExcelNamedRangeMultiAdaptorConfigurationViewModel> _excelNamedRangeMultiAdaptorConfigurationViewModelFactory;
        private readonly Func<ExcelNamedRangeDataAdaptorConfigurationViewModel> _excelNamedRangeDataAdaptorConfigurationViewModelFactory;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        /// <summary>
        /// All dependencies except the two view-model factories and the naming service go straight
        /// to the base class, which exposes them through members such as DataService and
        /// ValidationService.
        /// </summary>
        public ExcelNamedRangeDataAdaptor(Func<ExcelNamedRangeMultiAdaptorConfigurationViewModel> excelNamedRangeMultiAdaptorConfigurationViewModelFactory,
                                          Func<ExcelNamedRangeDataAdaptorConfigurationViewModel> excelNamedRangeDataAdaptorConfigurationViewModelFactory,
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
            : base(genericDataObjectFactory, reportVariableService, reportVariablesFactory, excelDataConnectionFactory, dataService, mappingService, validationService, segmentHierarchyService, ratDocumentsRepository, anchorPositionService)
        {
            // EnsureThat throws an ArgumentNullException here, so a null factory or service fails
            // at construction instead of at first use.
            Ensure.That(excelNamedRangeMultiAdaptorConfigurationViewModelFactory, nameof(excelNamedRangeMultiAdaptorConfigurationViewModelFactory)).IsNotNull();
            Ensure.That(excelNamedRangeDataAdaptorConfigurationViewModelFactory, nameof(excelNamedRangeDataAdaptorConfigurationViewModelFactory)).IsNotNull();
            Ensure.That(tagAnchorNamingService, nameof(tagAnchorNamingService)).IsNotNull();

            _excelNamedRangeMultiAdaptorConfigurationViewModelFactory = excelNamedRangeMultiAdaptorConfigurationViewModelFactory;
            _excelNamedRangeDataAdaptorConfigurationViewModelFactory = excelNamedRangeDataAdaptorConfigurationViewModelFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
        }
        #endregion
        #region Methods


        protected override int ProcessItem(IRatDocument document, RefreshLinksStatusItem statusItem, ExcelDataConnection excelConnection, IGrouping<string, ITagAnchor> connectionGroup, int itemCounter, int totalItems, List<IReportVariable> reportVariables, XlsFile openedFile, ConcurrentBag<RefreshLinksActionItem> returnValue, ConcurrentBag<MessageItem> messages, bool isLiniarProgressUpdate, int progressValueUpdateInterval, decimal connectionDivision)
        {
            // The connection is marked Pass up front; failures for single anchors are recorded in
            // messages, statusItem and the anchor's own status, not on the connection.
            excelConnection.Status = DataAdaptorStatus.Pass;

            List<ITagAnchor> connectionGroupList = connectionGroup.ToList();
            int count = connectionGroupList.Count;
            // A setting of zero or less becomes -1, which lets Parallel.For use as many threads as
            // it likes; for example, a setting of 4 caps the loop at 4 concurrent anchors.
            int maxDegreeOfParallelismFromSetting = CustomAppSettingsSectionBase<ExcelAppSettings>.Current.ResfreshLinksMaxDegreeOfParallelism;

            Parallel.For(0, count, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelismFromSetting > 0 ? maxDegreeOfParallelismFromSetting : -1 }, itemIndex =>
            {
                ITagAnchor anchor = connectionGroupList[itemIndex];

                // itemCounter is shared by all iterations, so it is advanced atomically; the
                // number shown in the status message is the count at that moment, not this
                // anchor's index.
                Interlocked.Increment(ref itemCounter);

                statusItem.StatusMessage = string.Format(RefreshLinksValuesProgressMessage, itemCounter.ToString("N0", CultureInfo.CurrentUICulture), totalItems.ToString("N0", CultureInfo.CurrentUICulture));

                try
                {
                    CustomNamedRangeCollection range;
                    Dictionary<string, CustomNamedRangeCollection> scopes = excelConnection.WorkbookScopedNamedRanges;
                    string value = null;
                    // A missing or empty Scope means a workbook-scoped name; otherwise Scope holds
                    // a sheet name, as written by GetDataTagDataObject from the last '#' field.
                    string scope = anchor.Data.Configuration.ContainsKey("Scope") ? anchor.Data.Configuration["Scope"] : string.Empty;

                    var sheetByScopeFound = true;

                    if (!string.IsNullOrEmpty(scope))
                    {
                        // An unknown sheet name skips the lookup entirely and is reported below
                        // with the sheet scope not found message.
                        sheetByScopeFound = excelConnection.SheetsInfo.ContainsName(scope);

                        range = sheetByScopeFound ? FlexCelHelper.GetSheetScopedNamedRanges(excelConnection.SheetsInfo, excelConnection.SheetScopedNamedRanges, scope) : CustomNamedRangeCollection.Empty;
                    }
                    else
                    {
                        // Workbook-scoped ranges are kept under the fixed key "Workbook" in the
                        // connection's dictionary.
                        range = scopes["Workbook"];
                    }

                    if (sheetByScopeFound)
                    {
                        string prefixXml = anchor.Data.Configuration["Prefix"] ?? string.Empty;
                        string nameXml = anchor.Data.Configuration["Name"] ?? string.Empty;

                        string prefix = string.Empty;
                        string name = string.Empty;

                        if (!string.IsNullOrEmpty(prefixXml))
                        {
                            // Prefix and Name hold report-variable XML, and the variable's current
                            // value from reportVariables is what takes part in the lookup.
                            prefix = ReportVariablesFactory.FromXml(prefixXml, reportVariables).Value;
                        }

                        if (!string.IsNullOrEmpty(nameXml))
                        {
                            name = ReportVariablesFactory.FromXml(nameXml, reportVariables).Value;
                        }

                        if (!string.IsNullOrEmpty(prefix) || !string.IsNullOrEmpty(name))
                        {
                            // The lookup key is a plain concatenation: prefix "Rate" and name ""
                            // give "Rate", which is how ranges tagged through GetDataTagDataObject
                            // are found.
                            string lookUpRange = prefix + name;

                            // A null result means no range by that name exists in the chosen
                            // scope.
                            value = GetNamedRangeValue(lookUpRange, range);

                            if (value != null)
                            {
                                // Only the first tag of the anchor is used; with no tags,
                                // elementName and taxonomyId stay empty.
                                string tag = anchor.Tags.DefaultIfEmpty(null).First();

                                string elementName = string.Empty;
                                string taxonomyId = string.Empty;

                                if (tag != null)
                                {
                                    var xbrlTag = document.XbrlTags.Find(tag);

                                    elementName = xbrlTag.ElementName;
                                    taxonomyId = xbrlTag.TaxonomyId;
                                }

                                var type = ValidationService.GetTagDataType(anchor.Data.Type, taxonomyId);
                                var isEnumerationOrQName = type == DataType.Enumeration || type == DataType.QName;

                                // For DPM documents, enumeration and QName values read from Excel
                                // are swapped for the matching member's Value when that member has
                                // a label; otherwise the raw text is kept.
                                if (document.IsDPMDocument && isEnumerationOrQName)
                                {
                                    EnumMember enumMember = GetEnumMember(anchor.Data.Type, value, taxonomyId, elementName, document.IsDPMDocument);

                                    if (enumMember?.Label != null)
                                    {
                                        value = enumMember.Value;
                                    }
                                }

                                // A null result means the text could not be turned into a value of
                                // the anchor's data type, which is reported like a missing value.
                                IGenericDataObject newValue = GetReadValueDataObject(anchor.Data.Type, value, anchor.Data, elementName, taxonomyId, document.IsDPMDocument);

                                if (newValue != null)
                                {
                                    anchor.Data.AdaptorLastReadValue = newValue.Value;
                                    anchor.Data.AdaptorStatus = DataAdaptorStatus.Pass;

                                    // Only a changed value produces an action; an equal value
                                    // still refreshes the last read value and sets the anchor to
                                    // Pass.
                                    if (newValue.Value != anchor.Data.Value)
                                    {
                                        // The action carries both the old and new data objects
                                        // along with their display text, formatted by
                                        // GetFormattedValue for the user to review.
                                        returnValue.Add(new RefreshLinksActionItem
                                        {
                                            Action = RefreshLinksAction.UpdateValue,
                                            Anchor = anchor,
                                            ContainerName = _tagAnchorNamingService.GetTagAnchorShortName(anchor, document),
                                            FullSegmentName = GetFullSegmentName(document.Id, anchor),
                                            AnchorRef = anchor.Id,
                                            FromValue = GetFormattedValue(document, anchor.Data, taxonomyId, elementName, isEnumerationOrQName),
                                            FromDataObj = anchor.Data,
                                            ToValue = GetFormattedValue(document, newValue, taxonomyId, elementName, isEnumerationOrQName),
                                            ToDataObj = newValue
                                        });
                                    }
                                }
                                else
                                {
                                    string message = Resources.ExcelNamedRangeDataAdaptorValueNullMessage;

                                    messages.Add(GetMessageItem(document, anchor, string.Format(message, excelConnection.Name)));

                                    statusItem.RegisterError();
                                }
                            }
                            else
                            {
                                // Reached when the named range does not exist in the chosen scope;
                                // it uses the same message as a value that failed conversion.
                                string message = Resources.ExcelNamedRangeDataAdaptorValueNullMessage;

                                messages.Add(GetMessageItem(document, anchor, string.Format(message, excelConnection.Name)));

                                statusItem.RegisterError();
                            }
                        }
                        else
                        {
                            // Neither Prefix nor Name produced any text, so there was nothing to
                            // look up.
                            string message = Resources.ExcelNamedRangeDataAdaptorNamedRangeEmptyMessage;

                            messages.Add(GetMessageItem(document, anchor, string.Format(message, excelConnection.Name)));

                            statusItem.RegisterError();
                        }

                        // Whenever non-empty text was read, the raw text becomes the last read
                        // value, replacing the converted value stored above.
                        if (!string.IsNullOrEmpty(value))
                        {
                            anchor.Data.AdaptorLastReadValue = value.ToString();
                        }
                    }
                    else
                    {
                        messages.Add(GetMessageItem(document, anchor, string.Format(Resources.ExcelNamedRangeDataAdaptorSheetScopeNotFoundMessage, scope, excelConnection.Name)));

                        statusItem.RegisterError();
                    }

                    // In linear mode, progress is reported on every progressValueUpdateInterval-th
                    // index; with an interval of 10, indices 0, 10, 20 and so on report. Otherwise
                    // each item reports once and passes the interval along.
                    if (isLiniarProgressUpdate)
                    {
                        if (itemIndex % progressValueUpdateInterval == 0)
                        {
                            statusItem.ReportProgress();
                        }
                    }
                    else
                    {
                        statusItem.ReportProgress(progressValueUpdateInterval);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception stops work on this anchor only: the anchor is marked Fail, the
                    // error is logged, and the loop goes on with the remaining anchors.
                    messages.Add(GetMessageItem(document, anchor, Resources.ExcelNamedRangeDataAdaptorErrorFetchingNamedRangeValue));

                    statusItem.RegisterError();

                    anchor.Data.AdaptorStatus = DataAdaptorStatus.Fail;

                    Logger.ErrorFormat("Excel NamedRange Data Adaptor - Refresh Links Values -Exception at AnchorID={0}, Type={1}", anchor.Id, anchor.Data.Type);
                    Logger.ErrorFormat("Exception : {0}\nMessage : {1}\nStackTrace : {2}", exception.ToString(), exception.Message, exception.StackTrace);
                }
            });

            // Each iteration increments once before its try block, so the result is the incoming
            // counter plus the number of anchors in this group.
            return itemCounter;
        }

        /// <summary>
        /// The four message properties give the base refresh code this adaptor's texts; the
        /// connection-null text reuses the value-null resource.
        /// </summary>
        protected override string ExcelDataAdaptorConnectionNullMessage
        {
            get
            {
                return Resources.ExcelNamedRangeDataAdaptorValueNullMessage;
            }
        }

        protected override string ExcelDataAdaptorFileNotFoundMessage
        {
            get
            {
                return Resources.ExcelNamedRangeDataAdaptorFileNotFoundMessage;
            }
        }

        protected override string ExcelDataAdaptorRefreshLinksValuesNotSuccessMessage
        {
            get
            {
                return Resources.ExcelNamedRangeRefreshLinksValuesNotSuccessMessage;
            }
        }

        protected override string ExcelDataAdaptorRefreshLinksValuesSuccessMessage
        {
            get
            {
                return Resources.ExcelNamedRangeRefreshLinksValuesSuccessMessage;
            }
        }

        /// <summary>
        /// Returns null when the name is absent, which ProcessItem treats as a missing value;
        /// otherwise it returns the stored value of the range.
        /// </summary>
        internal string GetNamedRangeValue(string lookUpRange, CustomNamedRangeCollection namedRangeCollection)
        {
            CustomNamedRange item;
            if (!namedRangeCollection.TryGet(lookUpRange, out item))
            {
                return null;
            }

            return item.Value;
        }

        public override IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            // These are the configuration keys this adaptor uses; they are handed to the base
            // overload together with the existing object and type.
            string[] columns = { "ConnectionId", "Scope", "Name", "Prefix" };

            return GetDataObject(dataObject, type, columns);
        }

        /// <summary>
        /// Markers are checked in order and the first match wins; any type without a listed marker,
        /// sheet nodes included, maps to monetaryItemType. For example,
        /// "excelNamedRange:Adaptor&gt;TypeIsDate#c1#End#x#" gives dateItemType.
        /// </summary>
        public override string GetDefaultActualTypeName(string taxonomyNodeTypeName)
        {
            if (taxonomyNodeTypeName.Contains("excelNamedRange:Adaptor>TypeIsText"))
            {
                return "xbrli:stringItemType";
            }
            else
            {
                if (taxonomyNodeTypeName.Contains("excelNamedRange:Adaptor>TypeIsDate"))
                {
                    return "xbrli:dateItemType";
                }
                else
                {
                    if (taxonomyNodeTypeName.Contains("excelNamedRange:Adaptor>TypeIsDecimal"))
                    {
                        return "xbrli:decimalItemType";
                    }
                    else
                    {
                        if (taxonomyNodeTypeName.Contains("excelNamedRange:Adaptor>TypeIsInteger"))
                        {
                            return "xbrli:integerItemType";
                        }
                        else
                        {
                            if (taxonomyNodeTypeName.Contains("excelNamedRange:Adaptor>TypeIsNonNegativeInteger"))
                            {
                                return "xbrli:nonNegativeIntegerItemType";
                            }
                            else
                            {
                                return "xbrli:monetaryItemType";
                            }
                        }
                    }
                }
            }
        }

        public override DataAdaptorInfo GetInfo()
        {
            // The "excelNamedRange:" prefix given here matches the start of the Type strings built
            // by GetNode and GetDataTagRootNode.
            return GetInfo(Resources.ExcelNamedRangeDataAdaptorGetInfoDisplayLabel, "Excel - Named Range", "/GalveRia.Professional;component/src/Excel/NamedRange/AdaptorResources.xaml", "excelNamedRange:", DataAdaptorOrder.ExcelNamedRange);
        }

        public override ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _excelNamedRangeDataAdaptorConfigurationViewModelFactory();
        }

        public override IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _excelNamedRangeMultiAdaptorConfigurationViewModelFactory();
        }

        /// <summary>
        /// Configuration keys whose XML can reference report variables; they match the keys
        /// ProcessItem reads to build the lookup name.
        /// </summary>
        private readonly string[] _refreshReportVariables = { "Name", "Prefix" };

        public IEnumerable<string> RefreshReportVariables(IRatDocument document, IReadOnlyCollection<IReportVariable> variables)
        {
            return RefreshReportVariables(document, variables, _refreshReportVariables);
        }

        public bool CheckReportVariableUsed(IRatDocument document, IReportVariable newVariable)
        {
            return CheckReportVariableUsed(document, newVariable, _refreshReportVariables);
        }

        public List<TaxonomyData.TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            Dictionary<string, List<TaxonomyData.TaxonomyNodeSlim>> docConnectionNodes = new Dictionary<string, List<TaxonomyNodeSlim>>();

            // The connection list is materialized first, so the removals and additions to
            // document.Connections inside the loop don't change which connections are visited.
            foreach (IGenericDataConnection connection in DataService.GetAvailableConnections(document, typeof(ExcelConnectionProvider).AssemblyQualifiedName).ToList())
            {
                List<TaxonomyNodeSlim> nodes = new List<TaxonomyNodeSlim>();

                ExcelDataConnection excelConnection;

                if (connection is ExcelDataConnection)
                {
                    excelConnection = connection as ExcelDataConnection;
                }
                else
                {
                    // A connection that is not yet an ExcelDataConnection is replaced in the
                    // document by its converted form, so later code finds the typed connection.
                    document.Connections.Remove(connection);

                    excelConnection = ExcelDataConnectionFactory.FromGenericConnection(connection);

                    document.Connections.Add(excelConnection);
                }
                // A connection without a loaded workbook still gets an entry, with an empty node
                // list.
                if (excelConnection.ExcelWorkbook != null)
                {
                    foreach (var namedRangeCollection in excelConnection.WorkbookScopedNamedRanges)
                    {
                        foreach (var range in namedRangeCollection.Value)
                        {
                            // Node for each named range
                            TaxonomyNodeSlim rangeNode = ExcelNamedRangeDataAdaptor.GetNode(excelConnection, range, string.Empty);
                            nodes.Add(rangeNode);
                        }
                    }
                    var sheetScopedNamedRanges = excelConnection.SheetScopedNamedRanges;
                    // Collects the Scope of every sheet-scoped range; these values are compared
                    // with SheetsInfo keys, so only sheets that own at least one range get a node.
                    var sheetIndexesUsed = sheetScopedNamedRanges.SelectMany(pair => pair.Value, (pair, range) => range.Scope).ToList();
                    sheetIndexesUsed = sheetIndexesUsed.Distinct().ToList();
                    foreach (var info in excelConnection.SheetsInfo.Where(info => sheetIndexesUsed.Contains(info.Key)).ToDictionary(info => info.Key, info => info.Value))
                    {
                        // The sheet node's Type uses the same five-field '#' layout as range
                        // nodes, but with empty name and value fields and the sheet name last.
                        TaxonomyNodeSlim sheetNode = new TaxonomyNodeSlim
                        {
                            DisplayLabel = info.Value,
                            Type = string.Format("excelNamedRange:{0}#{1}#{2}#{3}#{4}", "Adaptor>TypeIsSheet", excelConnection.UniqueId, string.Empty, string.Empty, info.Value),
                            Id = string.Format("excelNamedRange_{0}#{1}#{2}#{3}#{4}", excelConnection.Name, excelConnection.UniqueId, string.Empty, string.Empty, info.Value),
                            IsAbstract = false,
                            IsUsable = true
                        };
                        // Sheet-scoped ranges are looked up by sheet name, and their nodes carry
                        // that name as the last Type field so it becomes the Scope when tagged.
                        foreach (var range in sheetScopedNamedRanges[info.Value])
                        {
                            var rangeNode = GetNode(excelConnection, range, info.Value);
                            sheetNode.Children.Add(rangeNode);
                        }
                        nodes.Add(sheetNode);
                    }
                }
                // Dictionary.Add throws if two connections share a UniqueId.
                docConnectionNodes.Add(excelConnection.UniqueId, nodes);
            }


            return GetDataTagRootNode(document, "excelNamedRange", "Named Range", docConnectionNodes);
        }

        /// <summary>
        /// The Type and Id fields are joined with '#' in the order marker, connection id, range
        /// name, range value, sheet name; an empty sheet name marks a workbook-scoped range.
        /// </summary>
        private static TaxonomyNodeSlim GetNode(IGenericDataConnection connection, CustomNamedRange range, string sheetName)
        {
            TaxonomyNodeSlim namedRangeNode = new TaxonomyNodeSlim
                                              {
                                                  DisplayLabel = range.Name,
                                                  Type = "excelNamedRange:Adaptor>" + GetExcelNamedRangeType(range.Type) + "#" + connection.UniqueId + "#" + range.Name + "#" + range.Value + "#" + sheetName,
                                                  Id = "excelNamedRange_" + connection.Name + "#" + connection.UniqueId + "#" + range.Name + "#" + range.Value + "#" + sheetName,
                                                  IsAbstract = false,
                                                  IsUsable = true
                                              };
            return namedRangeNode;
        }

        private static string GetExcelNamedRangeType(Type type)
        {
            if (type == typeof(decimal))
            {
                return "TypeIsDecimal";
            }

            if (type == typeof(string))
            {
                return "TypeIsText";
            }

            if (type == typeof(DateTime))
            {
                return "TypeIsDate";
            }

            // Any other value type throws, and the exception reaches the caller of
            // GetDataTagRootNode because nothing there catches it.
            throw new ArgumentOutOfRangeException("Excel named range has unknown '" + type.FullName + "' type");
        }


        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            // Without an anchor there is no existing data object, so the base GetDataObject starts
            // from null.
            IGenericDataObject dataObject = tagAnchor == null ? null : tagAnchor.Data;

            var newDataObject = GetDataObject(dataObject, type);

            newDataObject.Value = text;
            newDataObject.TaggingContext = taggingContext;

            // For "excelNamedRange:Adaptor>TypeIsText#c1#Rate#5#Sheet1", this gives ConnectionId
            // "c1", Scope "Sheet1", a range name of "Rate" and a value of "5".
            string[] splitType = Regex.Split(type, "#");
            var connectionId = splitType[1];
            newDataObject.Configuration["ConnectionId"] = connectionId;
            // A type with only a connection id sets no Scope or Prefix and keeps the tagged text
            // as the value.
            if (splitType.Count() > 2)
            {
                newDataObject.Configuration["Scope"] = splitType.Last();
                var rangeName = splitType[2];
                var value = splitType.Count() > 3 ? splitType[3] : string.Empty;
                // The range name is stored as a user-entered variable under Prefix, with Name left
                // unset, so ProcessItem's prefix plus name lookup yields the range name itself.
                ReportVariable reportVariable = new ReportVariable();
                reportVariable.DisplayName = "Manual";
                reportVariable.Value = rangeName;
                reportVariable.Icon = "pack://application:,,,/GalveRia.Professional;component/Images/Small/Prompt.png";
                reportVariable.VariableType = ReportVariableType.UserEntered;
                newDataObject.Configuration["Prefix"] = ReportVariablesFactory.ToXml(reportVariable);
                if (updateValue)
                {
                    try
                    {
                        var dataType = ValidationService.GetTagDataType(newDataObject.Type);
                        string adaptorLastReadValue = DataService.GetFormatCultureBasedValue(string.Empty, newDataObject.Type, value);
                        // In non-DPM documents, a numeric type whose formatted value is empty
                        // becomes "0".
                        if (dataType == DataType.Numeric && string.IsNullOrEmpty(adaptorLastReadValue) && !document.IsDPMDocument)
                        {
                            adaptorLastReadValue = "0";
                        }
                        // If either call above throws, this line is skipped and the value stays as
                        // the tagged text set earlier.
                        newDataObject.Value = adaptorLastReadValue;
                    }
                    catch
                    {
                        //Do nothing
                    }
                }
            }
            return newDataObject;
        }

        public override bool OpenSingleEdit(string taxonomyNodeType)
        {
            // True for sheet nodes, connection nodes and every named-range node, since all
            // named-range Types start with "excelNamedRange:Adaptor".
            return taxonomyNodeType.Contains("Adaptor>TypeIsSheet") ||
                   taxonomyNodeType.Contains("Adaptor>TypeIsConnection") ||
                   taxonomyNodeType.Contains("excelNamedRange:Adaptor");
        }

        public override bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            // Sheet, connection and header nodes are excluded, because they don't stand for a
            // single range value.
            return !taxonomyNodeType.Contains("Adaptor>TypeIsSheet") &&
                   !taxonomyNodeType.Contains("Adaptor>TypeIsConnection") &&
                   !taxonomyNodeType.Contains("header");
        }

        /// <summary>
        /// Enumeration and QName values show their member label, or the formatted value when no
        /// member matches.
        /// </summary>
        private string GetFormattedValue(IRatDocument document, IGenericDataObject dataObject, string taxonomyId, string elementName, bool isEnumerationOrQName)
        {
            if (isEnumerationOrQName)
            {
                EnumMember enumMember = GetEnumMember(dataObject.Type, dataObject.Value, taxonomyId, elementName, document.IsDPMDocument);

                if (enumMember != null)
                {
                    return enumMember.Label;
                }
            }

            // Uses the document's FormatCulture, whereas GetDataTagDataObject formats with an
            // empty culture string.
            return DataService.GetFormatCultureBasedValue(document.FormatCulture, dataObject.Type, dataObject.Value);
        }
        #endregion
    }
}
