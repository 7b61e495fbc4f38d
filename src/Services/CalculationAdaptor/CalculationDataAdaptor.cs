/*
 * Evaluates the calculation rule stored on each tag anchor and writes the result back as that
 * anchor's value. It also supplies the calculation entries shown in the data tag tree.
 * UpdateCalculations orders the requested anchors with the topological sort service and keeps only
 * anchors of this adaptor's type. For each one it parses the rule from the "Calculation"
 * configuration entry, evaluates it, validates the result, then stores it and records a per-anchor
 * status, sending error messages to the message panel once at the end. GetDataObject creates the
 * template object whose configuration holds that rule, and GetDataTagRootNode, GetTypeIcon and
 * GetActualTypeName map the "calc:" tag types to tree nodes, icons and XBRL item types.
 */
using System;
using System.Collections.Generic;
using EnsureThat;
using Unity;
using System.Linq;
using Validation.Contracts.CustomValidation;
using Data.Interfaces;
using Data;
using System.Text;
using Services.Properties;
using Data.Extensions;
using DocumentSegments.Contracts;
using Services.Contracts.Tagging;
using TaxonomyData;
using Services.Contracts.MessagePanel;
using System.Windows;
using Data.Enums;
using Common.Enums;
using Common.Extensions;
using Services.Contracts.Validation;

namespace Services.CalculationAdaptor
{
    /// <summary>
    /// Serves three adaptor roles from one object: it evaluates calculation anchors, supplies the
    /// adaptor's metadata and configuration view models, and provides the calculation tag types for
    /// tagging.
    /// </summary>
    public class CalculationDataAdaptor : ICalculationDataAdaptor, IDataAdaptor, IDataTagProvider
    {
        private readonly IUnityContainer _container;
        private readonly IValidationService _validationService;
        private readonly ICustomValidationService _customValidationService;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly IGenericDataObjectFactory _genericDataConnectionFactory;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly ITopologicalSortService _topologicalSortService;
        private readonly IAnchorPositionService _anchorPositionService;

        public CalculationDataAdaptor(
            IUnityContainer container,
            IValidationService validationService,
            ICustomValidationService customValidationService,
            ICustomValidationRuleFactory customValidationRuleFactory,
            IGenericDataObjectFactory genericDataConnectionFactory,
            IRaSegmentHierarchyService segmentHierarchyService,
            ITopologicalSortService topologicalSortService,
            IAnchorPositionService anchorPositionService)
        {
            // Each dependency is checked here, so the other members use the fields without null
            // checks.
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(customValidationService, nameof(customValidationService)).IsNotNull();
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            Ensure.That(genericDataConnectionFactory, nameof(genericDataConnectionFactory)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(topologicalSortService, nameof(topologicalSortService)).IsNotNull();
            Ensure.That(anchorPositionService, nameof(anchorPositionService)).IsNotNull();

            _container = container;
            _validationService = validationService;
            _customValidationService = customValidationService;
            _customValidationRuleFactory = customValidationRuleFactory;
            _genericDataConnectionFactory = genericDataConnectionFactory;
            _segmentHierarchyService = segmentHierarchyService;
            _topologicalSortService = topologicalSortService;
            _anchorPositionService = anchorPositionService;
        }

        public DataAdaptorInfo GetInfo()
        {
            return Info;
        }

        /// <summary>
        /// Shared by GetInfo for every instance. DataTagTypePrefix builds the type strings in
        /// GetDataTagRootNode, GetTypeIcon and GetActualTypeName, while OpenSingleEdit tests
        /// literal "calc:" strings, so a new prefix must be matched there as well.
        /// </summary>
        public static DataAdaptorInfo Info { get; } = new DataAdaptorInfo(
             displayName: Properties.Resources.CalculationAdaptorDisplayName,
             adaptorName: "Calculation",
             icon: "/GalveRia.Professional;component/Images/Small/Calculator Accounting.png",
             userInterfaceDictionaryUri: "/GalveRia.Professional;component/src/Services/AdaptorResources.xaml",
             typeName: typeof(CalculationDataAdaptor).FullName,
             supportsIndividualConfiguration: true,
             supportsMultiConfiguration: true,
             supportsRefreshLinks: true,
             connectionProviderType: null,
             dataTagTypePrefix: "calc:",
             displayOrder: DataAdaptorOrder.Calculation
            );

        /// <summary>
        /// Builds a fresh object from the factory rather than changing the one passed in. Entering
        /// a value directly is disabled and the source scale is fixed to Absolute, while
        /// transformation, decimals, rounding and destination scale stay editable.
        /// </summary>
        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            IGenericDataObject returnObj = _genericDataConnectionFactory.Create();
            returnObj.SupportsConfiguration = true;
            returnObj.IsValueEnabled = false;
            returnObj.IsTransformationRuleEnabled = true;
            returnObj.IsSourceScaleEnabled = false;
            returnObj.IsSignificantDecimalsEnabled = true;
            returnObj.IsRoundingAdjustmentEnabled = true;
            returnObj.IsDestinationScaleEnabled = true;
            // UpdateCalculations selects anchors by comparing against this same
            // GetType().FullName, so the two must stay in step.
            returnObj.AdaptorType = GetType().FullName;
            returnObj.SourceScale = Scale.Absolute;
            // Seeds the rule with a newly created default rule serialised to XML;
            // UpdateCalculations reads it back with FromXml under the same "Calculation" key.
            returnObj.Configuration.Add("Calculation", _customValidationRuleFactory.ToXml(_customValidationRuleFactory.Create()).ToString());

            return returnObj;
        }

        // IDataAdaptor
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            // Refreshing links produces no action items for this adaptor, whatever anchors are
            // requested.
            return Enumerable.Empty<RefreshLinksActionItem>();
        }

        // ICalculationDataAdaptor
        public IDictionary<string, CalculationAdaptorStatus> UpdateCalculationsForDocument(IRatDocument document)
        {
            // Passes every anchor id in the document; UpdateCalculations then keeps only those
            // owned by this adaptor.
            var allCalculationAdaptorAnchorIds = document.TagAnchors.GetAllAnchorIds();
            return UpdateCalculations(document, allCalculationAdaptorAnchorIds);
        }

        public IDictionary<string, CalculationAdaptorStatus> UpdateCalculationsForSegment(IRatDocument document, Guid segmentId)
        {
            // Limits the update to anchors whose DocumentSegmentId equals segmentId.
            var anchorIds = GetSegmentAnchors(document, segmentId);
            return UpdateCalculations(document, anchorIds);
        }

        /// <summary>
        /// Returns one status per processed anchor, keyed by anchor id: Calculated,
        /// CalculationNotSuccessful or InvalidRule. Anchors of other adaptor types get no entry.
        /// </summary>
        public Dictionary<string, CalculationAdaptorStatus> UpdateCalculations(IRatDocument document, IReadOnlyCollection<string> anchorIds)
        {
            var returnDictionary = new Dictionary<string, CalculationAdaptorStatus>();
            // The message panel is resolved from the container on each call, and messages are
            // added to it only after the loop.
            var messagePanel = _container.Resolve<IMessagePanel>();

            List<MessageItem> messageItems = new List<MessageItem>();
            List<ITagAnchor> calculationDataTagAnchors = new List<ITagAnchor>();
            // The anchors are fetched in the order of the sort's SortedIds and evaluated in that
            // order. A rule that reads another calculated anchor therefore sees the updated value
            // whenever the sort places that anchor earlier.
            var sortResult = _topologicalSortService.CreateTopologicalSort(document, anchorIds);
            calculationDataTagAnchors.Clear();
            calculationDataTagAnchors.AddRange(document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName, sortResult.SortedIds));

            foreach (var tagAnchor in calculationDataTagAnchors)
            {
                // Each anchor's rule is rebuilt from the XML that GetDataObject or the
                // configuration stored under "Calculation", then evaluated against the whole
                // document.
                var validationViewModel = _customValidationRuleFactory.FromXml(tagAnchor.Data.Configuration["Calculation"]);
                var calculationResult = _customValidationService.GetCustomValidationRuleResult(validationViewModel, document);

                if (calculationResult.IsSuccessful == true)
                {
                    // DefaultIfEmpty(null).First() takes the first tag, or null when the anchor
                    // has none. With no tag, the element name and taxonomy id stay empty strings
                    // for the lookups below.
                    string tagName = tagAnchor.Tags.DefaultIfEmpty(null).First();
                    string elementName = string.Empty;
                    string elementTaxonomyId = string.Empty;
                    if (tagName != null)
                    {
                        var xbrlEntry = document.XbrlTags.Find(tagName);
                        elementName = xbrlEntry.ElementName;
                        elementTaxonomyId = xbrlEntry.TaxonomyId;
                    }
                    // Enumeration and QName types are both handled as enumerations.
                    DataType type = _validationService.GetTagDataType(tagAnchor.Data.Type, elementTaxonomyId);
                    bool isEnumType = type == DataType.Enumeration || type == DataType.QName;
                    IGenericDataObject readValueDataObject;
                    // Enumeration mapping applies only to DPM documents. The calculated text is
                    // matched against the member labels and values and replaced by the matching
                    // member's Value. When nothing matches, or the match has no label, the result
                    // becomes an empty string. The flag is not checked again, so that empty value
                    // still goes through GetReadValueDataObject.
                    if (document.IsDPMDocument)
                    {
                        if (isEnumType)
                        {
                            // GetEnumMember returns EnumMember.Empty for an empty result and null
                            // when no member matches; the ?. covers the null case.
                            EnumMember member = GetEnumMember(tagAnchor.Data.Type, calculationResult.Result, elementTaxonomyId, elementName, document.IsDPMDocument);
                            if (member?.Label != null)
                                calculationResult = new CustomValidationRuleResult(member.Value, true);
                            else
                                calculationResult = new CustomValidationRuleResult(string.Empty, false);
                        }
                    }
                    
                    // Returns null when the value fails type validation; otherwise it returns a
                    // copy of the anchor's data carrying the new value and its formatted forms.
                    readValueDataObject = GetReadValueDataObject(document.FormatCulture, tagAnchor.Data.Type, calculationResult.Result, tagAnchor.Data, elementName, elementTaxonomyId, document.IsDPMDocument);

                    // On success, the anchor's Value and AdaptorLastReadValue both take the new
                    // value and its status becomes Pass.
                    if (readValueDataObject != null)
                    {
                        tagAnchor.Data.AdaptorLastReadValue = readValueDataObject.Value;
                        tagAnchor.Data.AdaptorStatus = DataAdaptorStatus.Pass;

                        tagAnchor.Data.Value = readValueDataObject.Value;
                        returnDictionary.Add(tagAnchor.Id, CalculationAdaptorStatus.Calculated);
                    }
                    else
                    {
                        // A value that fails validation leaves the anchor's value and status
                        // unchanged and reports an error located at that anchor.
                        returnDictionary.Add(tagAnchor.Id, CalculationAdaptorStatus.CalculationNotSuccessful);
                        messageItems.Add(GetMessageItem(document, tagAnchor, Resources.CalculationAdaptorInvalidValueMessage));
                    }

                    if (readValueDataObject != null && (string.IsNullOrEmpty(readValueDataObject.Value) == false))
                    {
                        tagAnchor.Data.AdaptorLastReadValue = readValueDataObject.Value;
                    }
                }
                else
                {
                    // When the rule cannot be evaluated, the status is InvalidRule, but a message
                    // is added only if the expression is not blank. A blank rule is therefore
                    // recorded without a panel message.
                    returnDictionary.Add(tagAnchor.Id, CalculationAdaptorStatus.InvalidRule);
                    if (!string.IsNullOrWhiteSpace(validationViewModel?.InvariantExpression))
                        messageItems.Add(GetMessageItem(document, tagAnchor, Resources.CalculationDataAdaptorInvalidRuleExpressionMessage));
                }
            }

            // The collected messages are sent in one call, even when the list is empty.
            messagePanel.AddMessages(messageItems);

            return returnDictionary;
        }

        /// <summary>
        /// Checks whether the candidate rule for anchorId, sorted together with anchorIds, forms a
        /// cycle. It returns an empty string when no cycle exists; otherwise it returns a header
        /// line followed by one "-name" line for each cycled anchor. For example, cycled ids A (the
        /// anchor being edited), B and C give the header, "-" plus B's name, and "-" plus C's name.
        /// </summary>
        public string ValidateCalculationAdaptorForCircularReferences(IRatDocument document, List<string> anchorIds, string anchorId, ICustomValidationRuleViewModel rule)
        {
            var sortResult = _topologicalSortService.CreateTopologicalSort(document, anchorIds, anchorId, rule);

            if (!sortResult.CycledIds.Any())
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(Resources.CalculationDataAdaptorCircularReferenceDetected);
            foreach (var circularAnchorId in sortResult.CycledIds)
            {
                // The anchor being edited is left out of the list, since the message concerns that
                // anchor itself.
                if (circularAnchorId == anchorId)
                {
                    continue;
                }

                builder.AppendLine("-" + _customValidationService.GetCustomValidationAnchorName(circularAnchorId, document));
            }

            return builder.ToString();
        }

        private IReadOnlyCollection<string> GetSegmentAnchors(IRatDocument document, Guid segmentId)
        {
            return document.TagAnchors.GetAnchorsByDocumentSegmentId(segmentId).Select(a => a.Id).ToReadOnly();
        }

        /// <summary>
        /// Trims only the calculated text and compares it exactly with each member's Label or
        /// Value, returning the first match or null. Null or empty input returns EnumMember.Empty
        /// without querying the members.
        /// </summary>
        private EnumMember GetEnumMember(string type, string enumValueFetchedFromExcel, string taxonomyId, string elementName, bool isDPMdocument)
        {
            if (!string.IsNullOrEmpty(enumValueFetchedFromExcel))
            {
                return _validationService.GetEnumerationMembers(type, taxonomyId, elementName, isDPMdocument).Where(mem => (mem.Label == enumValueFetchedFromExcel.Trim()) || (mem.Value == enumValueFetchedFromExcel.Trim())).FirstOrDefault();
            }
            return EnumMember.Empty;
        }

        /// <summary>
        /// Builds an Error message in the DataAdaptorRefresh category, stamped with the current
        /// local time. A null anchor gives an empty AnchorID and no location.
        /// </summary>
        private MessageItem GetMessageItem(IRatDocument document, ITagAnchor item, string message)
        {
            MessageItem messageItem = new MessageItem()
            {
                Date = DateTime.Now,
                AnchorID = item == null ? string.Empty : item.Id,
                Status = MessageItemStatusEnum.Error,
                Category = MessageCategoryType.DataAdaptorRefresh,
                Message = message
            };
            if (item == null)
                return messageItem;
            // DPM documents are located by table name and cell address. When no cell refers to the
            // anchor, the message has no location. When the table reference is not found, Table is
            // an empty string but Address is still set.
            if (document.IsDPMDocument)
            {
                ITableDataCellItem cellItem = document.TableCells.GetCellByAnchorRef(item.Id);
                if (cellItem == null)
                    return messageItem;
                string tabName = string.Empty;
                ITableReference tableReferenece = document.TableReferences.TryFindById(cellItem.TableReferenceId);
                if (tableReferenece != null)
                {
                    tabName = tableReferenece.GetTableName();
                }
                messageItem.Table = tabName;
                messageItem.Address = cellItem.Position;
            }
            else
            {
                // Other documents are located by the full segment name and the anchor's position
                // text.
                messageItem.FullSegmentName = GetFullSegmentName(document, item);
                messageItem.Position = _anchorPositionService.GetAnchorPositionDisplayString(document, item);
            }
            return messageItem;
        }

        private string GetFullSegmentName(IRatDocument document, ITagAnchor tagAnchor)
        {
            // Looks up the name through the hierarchy query, using the document id and the
            // anchor's segment id.
            return _segmentHierarchyService.Execute(new DocumentSegments.Contracts.CommandsAndQueries.GetSegmentItemFullNameQuery(document.Id, tagAnchor.DocumentSegmentId));
        }

        /// <summary>
        /// The data type is read from fromDataObj.Type. In a non-DPM document, an empty result for
        /// a numeric type becomes "0": a rule that yields "" on a monetary anchor stores "0". In a
        /// DPM document, an empty value is left as it is for the validator to accept or reject.
        /// </summary>
        private IGenericDataObject GetReadValueDataObject(string culture, string dataObjectType, string value, IGenericDataObject fromDataObj, string elementName, string taxonomyId, bool isDPMDocument)
        {
            IGenericDataObject returnObj = null;
            DataType DataType = _validationService.GetTagDataType(fromDataObj.Type, taxonomyId);
            if (!isDPMDocument && DataType == DataType.Numeric && string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            if (_validationService.ValidateValue(string.Empty, value, fromDataObj.Type, elementName, taxonomyId, isDPMDocument).IsValid)
            {
                // Starts from a fresh template, copies the anchor's data over it and then replaces
                // Value. The formatted display value and XBRL value are then computed from that
                // new value.
                returnObj = GetDataObject(fromDataObj, string.Empty);
                returnObj.CopyDataFrom(fromDataObj);
                returnObj.Value = value;
                returnObj.FormattedDisplayValue = _validationService.GetFormattedValue(returnObj, taxonomyId, isDPMDocument);
                returnObj.FormattedXbrlValue = _validationService.GetFormattedValue(returnObj, taxonomyId, true, elementName, isDPMDocument);
            }
            return returnObj;
        }

       
        /// <summary>
        /// Resolved from the container on each call.
        /// </summary>
        public ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _container.Resolve<CalculationDataAdaptorConfigurationViewModel>();
        }

        public IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _container.Resolve<CalculationMultiAdaptorConfigurationViewModel>();
        }

        /// <summary>
        /// Returns false for any document and connection; Info declares no connection provider
        /// type.
        /// </summary>
        public bool CheckConnectionNotInUse(IRatDocument document, DataAdaptors.Common.Contracts.IGenericDataConnection connection)
        {
            return false;
        }

        // IDataAdaptor
        public IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<DataAdaptors.Common.Contracts.IGenericDataConnection> connections)
        {
            // Returns the object unchanged, with no connection assigned.
            return returnObj;
        }

        /// <summary>
        /// Uses Contains, so every "calc:Adaptor&gt;TypeIs…" child type as well as the
        /// "calc:Header" root opens the single edit view.
        /// </summary>
        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            var open = false;

            if (taxonomyNodeType.Contains("calc:Header") || taxonomyNodeType.Contains("calc:Adaptor"))
            {
                open = true;
            }

            return open;
        }

        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            return true;
        }

        /// <summary>
        /// Builds one root node, of type prefix + "Header", with six child types. Ids use the
        /// "calc_" form, while Types use the prefix; GetTypeIcon and GetActualTypeName match
        /// against these Type strings.
        /// </summary>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            var taxonomyTree = new List<TaxonomyNodeSlim>();

            // Calculation Items
            var calculationNode = new TaxonomyNodeSlim
            {
                DisplayLabel = GetInfo().DisplayName,
                Id = "calc_Header",
                IsAbstract = false,
                IsUsable = true,
                Type = $"{GetInfo().DataTagTypePrefix}Header"
            };
            var monetaryItem = new TaxonomyNodeSlim
            {
                DisplayLabel = Resources.CalculationDataAdaptorMonetaryItemType,
                Type = $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsMonetary",
                Id = "calc_Adaptor>TypeIsMonetary",
                IsAbstract = false,
                IsUsable = true
            };
            var decimalItem = new TaxonomyNodeSlim
            {
                DisplayLabel = Resources.CalculationDataAdaptorDecimalItemType,
                Type = $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsDecimal",
                Id = "calc_Adaptor>TypeIsDecimal",
                IsAbstract = false,
                IsUsable = true
            };
            var integerItem = new TaxonomyNodeSlim
            {
                DisplayLabel = Resources.CalculationDataAdaptorIntegerItemType,
                Type = $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsInteger",
                Id = "calc_Adaptor>TypeIsInteger",
                IsAbstract = false,
                IsUsable = true
            };
            var nonNegativeIntegerItem = new TaxonomyNodeSlim
            {
                DisplayLabel = Resources.CalculationDataAdaptorNonNegativeIntegerItemType,
                Type = $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsNonNegativeInteger",
                Id = "calc_Adaptor>TypeIsNonNegativeInteger",
                IsAbstract = false,
                IsUsable = true
            };
            var dateItem = new TaxonomyNodeSlim
            {
                DisplayLabel = Resources.CalculationDataAdaptorDateItemType,
                Type = $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsDate",
                Id = "calc_Adaptor>TypeIsDate",
                IsAbstract = false,
                IsUsable = true
            };
            var textItem = new TaxonomyNodeSlim
            {
                DisplayLabel = Resources.CalculationDataAdaptorTextItemType,
                Type = $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsText",
                Id = "calc_Adaptor>TypeIsText",
                IsAbstract = false,
                IsUsable = true
            };
            // The children are added in this order under the root, after monetary first.
            calculationNode.Children.Add(monetaryItem);
            calculationNode.Children.Add(decimalItem);
            calculationNode.Children.Add(integerItem);
            calculationNode.Children.Add(nonNegativeIntegerItem);
            calculationNode.Children.Add(dateItem);
            calculationNode.Children.Add(textItem);

            taxonomyTree.Add(calculationNode);

            return taxonomyTree;
        }

        /// <summary>
        /// Matches each type exactly. The header and any unknown type fall back to the adaptor's
        /// own icon, given in the same relative form as Info.Icon rather than as a pack URI.
        /// </summary>
        public string GetTypeIcon(string typeName)
        {
            var typeIcon = string.Empty;

            if (typeName == $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsDate")
            {
                typeIcon = "pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Date.png";
            }
            else if (typeName == $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsText")
            {
                typeIcon = "pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/String.png";
            }
            else if (typeName == $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsMonetary")
            {
                typeIcon = "pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Money.png";
            }
            else if (typeName == $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsDecimal")
            {
                typeIcon = "pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Decimal.png";
            }
            else if (typeName == $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsInteger")
            {
                typeIcon = "pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Integer.png";
            }
            else if (typeName == $"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsNonNegativeInteger")
            {
                typeIcon = "pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/NonNegativeInt.png";
            }
            else
            {
                typeIcon = "/GalveRia.Professional;component/Images/Small/Calculator Accounting.png";
            }

            return typeIcon;
        }

        /// <summary>
        /// Checks with Contains in this order and defaults to the monetary item type, which covers
        /// both the monetary child and any unmatched name. For example,
        /// "calc:Adaptor&gt;TypeIsDecimal" gives "xbrli:decimalItemType". A
        /// "&gt;TypeIsNonNegativeInteger" name does not contain "&gt;TypeIsInteger", so the integer
        /// check cannot catch it.
        /// </summary>
        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            if (taxonomyNodeTypeName.Contains($"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsText"))
            {
                return "xbrli:stringItemType";
            }
            if (taxonomyNodeTypeName.Contains($"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsDate"))
            {
                return "xbrli:dateItemType";
            }
            if (taxonomyNodeTypeName.Contains($"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsDecimal"))
            {
                return "xbrli:decimalItemType";
            }
            if (taxonomyNodeTypeName.Contains($"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsInteger"))
            {
                return "xbrli:integerItemType";
            }
            if (taxonomyNodeTypeName.Contains($"{GetInfo().DataTagTypePrefix}Adaptor>TypeIsNonNegativeInteger"))
            {
                return "xbrli:nonNegativeIntegerItemType";
            }

            return "xbrli:monetaryItemType";
        }
        /// <summary>
        /// The anchor's data, or null when tagAnchor is null, is passed to GetDataObject, which
        /// builds a new template. The tree type is then turned into its XBRL item type, and the
        /// tagged text becomes the value.
        /// </summary>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            var datapoint = tagAnchor != null ? tagAnchor.Data : null;

            var returnObj = GetDataObject(datapoint, type);
            returnObj.Type = GetActualTypeName(datapoint, type);
            returnObj.Value = text;
            returnObj.TaggingContext = taggingContext;

            return returnObj;
        }
    }
}
