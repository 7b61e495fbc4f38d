/*
 * A data adaptor that binds document tag anchors to report variables and builds data objects whose
 * "Variable" configuration entry holds the variable serialized by the report variables factory.
 * Type names carry the three-character "rv:" prefix, which GetTypeIcon, GetActualTypeName and
 * GetDataTagDataObject strip with Substring(3) before looking up a variable by DisplayName.
 * RefreshReportVariables deserializes each anchor's variable, matches it to the supplied variables
 * and writes new values under paused change tracking. GetDataTagRootNode exposes the variable
 * hierarchy as a taxonomy tree, and several interface members are fixed no-ops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using CommonServiceLocator;
using Unity;
using Services.Contracts.ReportVariables;
using Services.Contracts.Validation;
using Services.Interfaces;
using SuccincT.Options;
using TaxonomyData;
using static SuccincT.Options.OptionImports;

// ReSharper disable PossibleMultipleEnumeration

namespace Services.ReportVariables
{
    public class ReportVariableDataAdaptor : IDataAdaptor, IRefreshReportVariablesDataAdaptor, IDataTagProvider
    {
        private readonly IReportVariableService _rvService;
        private readonly IReportVariablesFactory _reportVariablesFactory;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;

        private readonly Func<ReportVariableDataAdaptorConfigurationViewModel>
            _reportVariableDataAdaptorConfigurationViewModelFactory;

        private readonly Func<ReportVariableMultiAdaptorConfigurationViewModel>
            _reportVariableMultiAdaptorConfigurationViewModelFactory;

        /// <summary>
        /// Info is built once per type and shared by every instance. Its "rv:" prefix is the one
        /// the Substring(3) calls below strip.
        /// </summary>
        static ReportVariableDataAdaptor()
        {
            var displayName = Properties.Resources.ReportVariableDataAdaptorReportVariableDisplayLabel;
            const string type = "Report Variable";
            const string icon = "/GalveRia.Professional;component/Images/Small/ReportVariable.png";
            string id = typeof(ReportVariableDataAdaptor).FullName;

            Info = new DataAdaptorInfo(displayName, type, icon, "/GalveRia.Professional;component/src/Services/AdaptorResources.xaml", id, true, true, false, null, "rv:", DataAdaptorOrder.ReportVariable, false);
        }

        public ReportVariableDataAdaptor(IGenericDataObjectFactory genericDataObjectFactory,
            IReportVariableService rvService,
            IReportVariablesFactory reportVariablesFactory, 
            Func<ReportVariableDataAdaptorConfigurationViewModel> reportVariableDataAdaptorConfigurationViewModelFactory,
            Func<ReportVariableMultiAdaptorConfigurationViewModel> reportVariableMultiAdaptorConfigurationViewModelFactory)
        {
            // A null dependency makes construction throw, so a missing registration fails here
            // rather than on first use.
            Ensure.That(genericDataObjectFactory, "genericDataObjectFactory").IsNotNull();
            Ensure.That(rvService, "rvService").IsNotNull();
            Ensure.That(reportVariablesFactory, "reportVariablesFactory").IsNotNull();
            Ensure.That(reportVariableDataAdaptorConfigurationViewModelFactory, "reportVariableDataAdaptorConfigurationViewModelFactory").IsNotNull();
            Ensure.That(reportVariableMultiAdaptorConfigurationViewModelFactory, "reportVariableMultiAdaptorConfigurationViewModelFactory").IsNotNull();
            
            _genericDataObjectFactory = genericDataObjectFactory;
            _rvService = rvService;
            _reportVariablesFactory = reportVariablesFactory;
            _reportVariableDataAdaptorConfigurationViewModelFactory = reportVariableDataAdaptorConfigurationViewModelFactory;
            _reportVariableMultiAdaptorConfigurationViewModelFactory = reportVariableMultiAdaptorConfigurationViewModelFactory;
        }

        /// <summary>
        /// Both parameters are ignored. The result is a blank template with only transformation
        /// rules enabled and configuration supported.
        /// </summary>
        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            var result = _genericDataObjectFactory.Create();
            result.AdaptorType = GetType().FullName;
            result.IsDestinationScaleEnabled = false;
            result.IsRoundingAdjustmentEnabled = false;
            result.IsSignificantDecimalsEnabled = false;
            result.IsSourceScaleEnabled = false;
            result.IsTransformationRuleEnabled = true;
            result.IsValueEnabled = false;
            result.SupportsConfiguration = true;
            // Code below reads and writes Configuration["Variable"], so the key is seeded here
            // with an empty string.
            result.Configuration.Add("Variable", string.Empty);
            return result;
        }

        public IGenericDataObject GetDataObject(IReportVariable reportVariable)
        {
            // The blank template is reused and then filled. Value and AdaptorLastReadValue both
            // take the variable's current value, so the two agree at creation.
            var result = GetDataObject(null, string.Empty);
            result.Configuration["Variable"] = _reportVariablesFactory.ToXml(reportVariable);
            result.Type = GetDataObjectType(reportVariable);
            result.Value = reportVariable.Value;
            result.AdaptorLastReadValue = reportVariable.Value;
            return result;
        }

        /// <summary>
        /// Anchors of this adaptor take no part in link refreshing; it always yields an empty
        /// sequence.
        /// </summary>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            return Enumerable.Empty<RefreshLinksActionItem>();
        }

        public static DataAdaptorInfo Info { get; }

        public DataAdaptorInfo GetInfo()
        {
            return Info;
        }

        public ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return _reportVariableDataAdaptorConfigurationViewModelFactory.Invoke();
        }

        public IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return _reportVariableMultiAdaptorConfigurationViewModelFactory.Invoke();
        }

        /// <summary>
        /// Returns the ids of anchors whose Value was overwritten. An anchor counts only if its
        /// deserialized variable Equals one of the supplied variables.
        /// </summary>
        public IEnumerable<string> RefreshReportVariables(IRatDocument document, IReadOnlyCollection<IReportVariable> variables)
        {
            Ensure.That(document, "document").IsNotNull();
            Ensure.That(variables, "variables").IsNotNull();

            var result = new List<string>();
            // The validation service is resolved from the container on every call, not injected.
            var validationService = ServiceLocator.Current.GetInstance<IUnityContainer>().Resolve<IValidationService>();

            var anchorsForAdaptor = document.TagAnchors.GetAnchorsByAdaptorType(GetType().FullName).ToList();
            var dataAdaptorVariable = _rvService.GetReportVariables(false).ToList();

            foreach (var anchor in anchorsForAdaptor)
            {
                // The stored XML is resolved against the service's current variable list.
                var reportVariable = _reportVariablesFactory.FromXml(anchor.Data.Configuration["Variable"], dataAdaptorVariable);
                var reportVariableMatch = variables.FirstOrDefault(v => reportVariable.Equals(v));
                if (reportVariableMatch is not null)
                {
                    // Tracking is paused before the writes below and restarted on both branches,
                    // so none of the writes happen with tracking on.
                    StopChangeTracking(anchor);

                    // AdaptorLastReadValue and the stored XML are updated even when Value itself
                    // is left unchanged below.
                    anchor.Data.AdaptorLastReadValue = reportVariableMatch.Value;
                    anchor.Data.Configuration["Variable"] = _reportVariablesFactory.ToXml(reportVariableMatch);

                    // This yields the anchor's first tag, or null when it has none. With no tag,
                    // validation gets empty element name and namespace.
                    var nameForValidatingValue = anchor.Tags.DefaultIfEmpty().First();
                    var elementName = string.Empty;
                    var taxonomyNamespace = string.Empty;

                    if (nameForValidatingValue is not null)
                    {
                        var tag = document.XbrlTags.Find(nameForValidatingValue);
                        elementName = tag.ElementName;
                        taxonomyNamespace = tag.TaxonomyId;
                    }

                    // Value is kept when it already equals the new value, or when the validator
                    // rejects the new value for the anchor's data type. For example, a date-typed
                    // anchor receiving a value that fails date validation keeps its old Value but
                    // records the new last-read value.
                    if (anchor.Data.Value == reportVariableMatch.Value || !validationService.ValidateValue(document.FormatCulture, reportVariableMatch.Value, anchor.Data.Type, elementName, taxonomyNamespace, document.IsDPMDocument).IsValid)
                    {
                        StartChangeTracking(anchor);
                    }
                    else
                    {
                        anchor.Data.Value = reportVariableMatch.Value;
                        // Each anchor id is returned at most once.
                        if (!result.Contains(anchor.Id))
                        {
                            result.Add(anchor.Id);
                        }
                        StartChangeTracking(anchor);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Anchors with an empty configuration are skipped. A match is by RootItemID rather than
        /// Equals, so any variable sharing the root id counts as used.
        /// </summary>
        public bool CheckReportVariableUsed(IRatDocument document, IReportVariable variable)
        {
            Ensure.That(document, "document").IsNotNull();
            Ensure.That(variable, "variable").IsNotNull();

            var anchors = document.TagAnchors.GetConfigurableAnchorsByAdaptorType(typeof(ReportVariableDataAdaptor).FullName);
            var dataAdaptorVariables = _rvService.GetReportVariables(false).ToList();

            return anchors
                .Where(t => t.Data.Configuration.Any())
                .Select(t => _reportVariablesFactory.FromXml(t.Data.Configuration["Variable"], dataAdaptorVariables)).Any(rv => variable.RootItemID == rv.RootItemID);
        }

        /// <summary>
        /// Always false for this adaptor.
        /// </summary>
        public bool CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            return false;
        }

        /// <summary>
        /// DPM documents get an empty list. Otherwise the result is a single unusable header node
        /// typed "rv:ReportVariableHeader", with the converted hierarchy as its children.
        /// </summary>
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData)
        {
            var result = new List<TaxonomyNodeSlim>();
            if (document.IsDPMDocument)
                return result;

            var root = new TaxonomyNodeSlim
            {
                DisplayLabel = GetInfo().DisplayName,
                IsAbstract = false,
                IsUsable = false,
                Type = "rv:ReportVariableHeader"
            };

            var variables = _rvService.GetReportVariablesHierarchy(false);
            // Cast throws InvalidCastException if an element of the hierarchy does not implement
            // IConvertToTaxonomyNodeSlim.
            foreach (var child in variables
                .Cast<IConvertToTaxonomyNodeSlim>())
            {
                root.Children.Add(child.ToTaxonomyNodeSlim(new KeyValuePair<string, string>(string.Empty, string.Empty), null));
            }

            result.Add(root);

            return result;
        }

        /// <summary>
        /// "rv:ReportVariableHeader" gives the adaptor's own icon. Another name gives the matching
        /// variable's icon prefixed with the pack URI root, and an unknown name gives an empty
        /// string.
        /// </summary>
        public string GetTypeIcon(string typeName)
        {
            var icon = new StringBuilder();
            var rvName = typeName.Substring(3);
            if (rvName.Equals("ReportVariableHeader"))
            {
                icon.Append(GetInfo().Icon);
            }
            else
            {
                var output = _rvService.GetReportVariables(false).FirstOrDefault(rv => rv.DisplayName == rvName);
                if (output is null)
                {
                    return icon.ToString();
                }
                icon.Append("pack://application:,,,");
                icon.Append(output.Icon);
            }
            return icon.ToString();
        }

        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            // The dataObject argument is ignored. For example, "rv:" plus the display name of a
            // PeriodEndDate variable gives "xbrli:dateItemType", and an unknown name gives an
            // empty string.
            var type = taxonomyNodeTypeName.Substring(3);
            return _rvService
                .GetReportVariables(false)
                .TryFirst(v => v.DisplayName == type)
                .MatchResult(GetDataObjectType, string.Empty);
        }

        /// <summary>
        /// Only type and tagAnchor are read. A name with no matching variable produces the blank
        /// template.
        /// </summary>
        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue)
        {
            var dataObject = tagAnchor?.Data;
            var rvType = type.Substring(3);
            var variable = _rvService.GetReportVariables(false).FirstOrDefault(v => v.DisplayName == rvType);
            var adaptorResult = variable is null ? GetDataObject(null, string.Empty) : GetDataObject(variable);
            // For a known variable this recomputes the type GetDataObject already set; for an
            // unknown one it sets Type to an empty string.
            adaptorResult.Type = GetActualTypeName(dataObject, type);
            return adaptorResult;
        }

        /// <summary>
        /// Returns the data object unchanged; connections play no part here.
        /// </summary>
        public IGenericDataObject SetDefaultConnection(IGenericDataObject dataObject, IEnumerable<IGenericDataConnection> connections)
        {
            return dataObject;
        }

        /// <summary>
        /// Single edit is never opened, and nothing is updated after it.
        /// </summary>
        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        private static string GetDataObjectType(IReportVariable reportVariable)
        {
            // Period start and end date variables map to the XBRL date item type. Every other variable
            // type is treated as a string.
            return (reportVariable.VariableType == ReportVariableType.PeriodStartDate || reportVariable.VariableType == ReportVariableType.PeriodEndDate) ? "xbrli:dateItemType" : "xbrli:stringItemType";
        }

        /// <summary>
        /// A null anchor is ignored. A non-null anchor must implement IChangeTrackingViewModel, or
        /// the cast throws InvalidCastException.
        /// </summary>
        private static void StartChangeTracking(ITagAnchor tagAnchor)
        {
            if (tagAnchor is not null)
            {
                ((IChangeTrackingViewModel)tagAnchor).StartChangeTracking();
            }
        }

        private static void StopChangeTracking(ITagAnchor tagAnchor)
        {
            if (tagAnchor is not null)
            {
                ((IChangeTrackingViewModel)tagAnchor).StopChangeTracking();
            }
        }
    }
}
