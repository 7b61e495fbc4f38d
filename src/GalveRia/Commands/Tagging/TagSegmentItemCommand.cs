/*
 * Tags a document segment item with the taxonomy concept currently selected in the taxonomy view
 * model, and routes requests for that from a domain event. Execution runs a series of guards
 * (hypercube completeness, a text type without restrictions, an inline XBRL version for folders,
 * the extension mapping state). It then reuses or creates the segment's tag anchor, builds an XBRL
 * tag, adds it to the current document and marks the document dirty. Both the guards and the tag
 * builder read the shared current document and taxonomy selection when they run, not when the
 * command is created. TagSegmentItemMonitor forwards each TagSegmentItemRequestedEvent to the
 * command only when CanExecute allows it.
 */
using GalveRia.Commands.Contracts;
using TaxonomyData;

using ResourcesText = GalveRia.Properties.Resources;

using Common.Commands;
using Common.Extensions;

using EnsureThat;

using Tagging.Contracts;
using Tagging.Contracts.TaxonomyExtension;

using Data;
using Data.Enums;
using Data.Interfaces;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using DocumentSegments.Contracts.Events;
using Services.Presentation.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Presentation;

using Common.ViewModelInfrastructure;
using Common.Enums;
using Common.Events;

using Prism.Events;

using SuccincT;
using SuccincT.Options;

using System;
using System.Linq;

using static GalveRia.TaggingInfrastructure.TaggingHelper;

namespace GalveRia.Commands.Tagging
{
	using Services;

	internal sealed partial class TagSegmentItemCommand : AsyncRelayCommand<Guid?>, ITagSegmentItemCommand
    {
        #region private fields

        private readonly ICurrentDocumentService _currentDocumentService;

        /// <summary>
        /// Supplies the selected node, hypercubes, dimension references and current taxonomy, all
        /// read at execution time.
        /// </summary>
        private readonly TaxonomyViewModel _taxonomyViewModel;

        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;

        private readonly IValidationService _validationService;

        private readonly ITaxonomyService _taxonomyService;

        private readonly IReportingSettingsService _reportingSettingsService;

        private readonly IXbrlTagBuilderFactory _xbrlTagBuilderFactory;

        private readonly ITagAnchorFactory _tagAnchorFactory;

        /// <summary>
        /// Invoked once per new anchor to obtain the adaptor that creates the anchor's data object.
        /// </summary>
        private readonly Func<ManualDataAdaptor> _manualDataAdaptorFactory;

        private readonly IEventAggregator _eventAggregator;

        private readonly IMessageService _messageService;

        private readonly ICoreToExtensionTaxonomyNodeMappingService _coreToExtensionTaxonomyNodeMappingService;

        private readonly IApplicationModeState _applicationModeState;

        #endregion

        #region constructor

        /// <summary>
        /// Every one of the thirteen dependencies must be non-null; Ensure throws otherwise, and
        /// only then are the execute and can-execute delegates registered.
        /// </summary>
        public TagSegmentItemCommand(ICurrentDocumentService currentDocumentService, TaxonomyViewModel taxonomyViewModel, ICurrentlyTaggingStateService currentlyTaggingStateService, IValidationService validationService, ITaxonomyService taxonomyService, IReportingSettingsService reportingSettingsService, IXbrlTagBuilderFactory xbrlTagBuilderFactory, ITagAnchorFactory tagAnchorFactory, Func<ManualDataAdaptor> manualDataAdaptorFactory, IEventAggregator eventAggregator, IMessageService messageService, ICoreToExtensionTaxonomyNodeMappingService coreToExtensionTaxonomyNodeMappingService, IApplicationModeState applicationModeState)
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(taxonomyViewModel, "taxonomyViewModel").IsNotNull();
            Ensure.That(currentlyTaggingStateService, "currentlyTaggingStateService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(reportingSettingsService, "reportingSettingsService").IsNotNull();
            Ensure.That(xbrlTagBuilderFactory, "xbrlTagBuilderFactory").IsNotNull();
            Ensure.That(tagAnchorFactory, "tagAnchorFactory").IsNotNull();
            Ensure.That(manualDataAdaptorFactory, "manualDataAdaptorFactory").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(coreToExtensionTaxonomyNodeMappingService, "coreToExtensionTaxonomyNodeMappingService").IsNotNull();
            Ensure.That(applicationModeState, "applicationModeState").IsNotNull();

            _currentDocumentService = currentDocumentService;
            _taxonomyViewModel = taxonomyViewModel;
            _currentlyTaggingStateService = currentlyTaggingStateService;
            _validationService = validationService;
            _taxonomyService = taxonomyService;
            _reportingSettingsService = reportingSettingsService;
            _xbrlTagBuilderFactory = xbrlTagBuilderFactory;
            _tagAnchorFactory = tagAnchorFactory;
            _manualDataAdaptorFactory = manualDataAdaptorFactory;
            _eventAggregator = eventAggregator;
            _messageService = messageService;
            _coreToExtensionTaxonomyNodeMappingService = coreToExtensionTaxonomyNodeMappingService;
            _applicationModeState = applicationModeState;
            InitializeDelegates(DoTagSegment, CanTagSegment);
        }

        #endregion

        #region TagSegmentCommand implementation

        /// <summary>
        /// A null id means the current hierarchy item of the document service. Each guard that
        /// fails returns early and leaves the document unchanged.
        /// </summary>
        private void DoTagSegment(Guid? segmentHierarchyItemId)
        {
            // A null result from the hypercube check shows the invalid-combination warning and
            // moves focus to the XBRL facts pane.
            if (ValidateMinimumOneCompleteHypercube(_taxonomyViewModel.SelectedTagsHypercubes, false) == null)
            {
                _messageService.ShowWarning(ResourcesText.InsertTagCommandExecuteSelectionAfterTaggingHandlingMessage1 + Environment.NewLine
                                          + ResourcesText.InsertTagCommandExecuteSelectionAfterTaggingHandlingMessage2,
                                            ResourcesText.InsertTagCommandInvalidCombinationCaption);
                DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.XbrlFacts));
                return;
            }

            // Only concepts whose data type is text and whose type carries no restrictions may tag
            // a segment.
            if (!IsTextTaxonomyNodeWithoutRestrictions(_taxonomyViewModel.SelectedNode.Type))
            {
                _messageService.ShowError(ResourcesText.TagSegmentItemCommandTagRequirementsErrorMessage);
                return;
            }

            // An id not found among the document segments counts as a folder, and folders need a
            // taxonomy configuration that supports inline XBRL beyond its first version.
            if (IsFolderSelected(GetSegmentItemId(segmentHierarchyItemId)) && !IsInlineXbrlSupportedAboveThanFirstVersion())
            {
                _messageService.ShowError(ResourcesText.TagSegmentItemCommandInlineXbrlRequiredVersionErrorMessage);
                return;
            }

            // Returns without a message here when the mapping service rejects the selection.
            if (!_coreToExtensionTaxonomyNodeMappingService.CanTagAccordingToCurrentlyTaggingControlState(_taxonomyViewModel.CurrentTaxonomy, _taxonomyViewModel.SelectedNode, TaggingOperation.Normal))
            {
                return;
            }

            var document = _currentDocumentService.CurrentDocument;
            var segmentItemId = GetSegmentItemId(segmentHierarchyItemId);

            // An existing anchor may yield no tag (the concept is already on it), and then
            // MatchExec does nothing. A missing anchor always produces a new tag.
            GetTagAnchorAssociatedWithSegmentItem(document, segmentItemId)
                .MatchResult(
                    ta => AddTagToExistingTagAnchor(document, ta, segmentItemId),
                    () => AddTagToNewTagAnchor(document, segmentItemId).Some())
                .MatchExec(t => {
                               // Mapping runs only once a tag has actually been produced, so a
                               // duplicate concept triggers no mapping.
                               if (_taxonomyViewModel.IsTaxonomyExtensionSupported)
                               {
                                   _coreToExtensionTaxonomyNodeMappingService.TryMapTaxonomyNode(_taxonomyViewModel.SelectedNode);
                               }

                               // The tag is saved to the collection before the taxonomy reference
                               // is recorded, the document is flagged dirty and the segment's
                               // tagged state is refreshed.
                               document.XbrlTags.Add(t);
                               document.XbrlTags.SaveChanges();
                               document.TaxonomyReferences.AddOrUpdate(_taxonomyViewModel.TaxonomyId);
                               document.IsDirty = true;
                               DomainEvents.Raise(new RefreshSegmentItemTaggedStateRequestedEvent(t.DocumentSegmentId));
                           });
        }

        /// <summary>
        /// Both the data type lookup and the restriction check use the current taxonomy, so that
        /// taxonomy must be set here.
        /// </summary>
        private bool IsTextTaxonomyNodeWithoutRestrictions(string taxonomyNodeType)
        {
            return _validationService.GetTagDataType(taxonomyNodeType, _taxonomyViewModel.CurrentTaxonomy) == DataType.Text
                   && !_validationService.DoesTagTypeHaveRestrictions(taxonomyNodeType, _taxonomyViewModel.CurrentTaxonomy.UniqueId);
        }

        /// <summary>
        /// Without a current taxonomy this returns false, so tagging a folder is refused.
        /// </summary>
        private bool IsInlineXbrlSupportedAboveThanFirstVersion()
        {
            if (_taxonomyViewModel.CurrentTaxonomy is null)
            {
                return false;
            }

            var taxonomyId = _taxonomyViewModel.CurrentTaxonomy.AuthorityId;
            return _taxonomyService.FindTaxonomyConfigurationNode(taxonomyId).DoesSupportInlineXbrlAboveThanFirstVersion;
        }

        /// <summary>
        /// True when TryFind fails, so any id absent from the segment collection is treated as a
        /// folder.
        /// </summary>
        private bool IsFolderSelected(Guid currentHierarchyItemId) => !_currentDocumentService.CurrentDocument.DocumentSegments.TryFind(currentHierarchyItemId, out var hierarchyContent);

        /// <summary>
        /// Looks the anchor up by the segment id's string form, the same string passed to the
        /// anchor factory when a new anchor is created.
        /// </summary>
        private static Option<ITagAnchor> GetTagAnchorAssociatedWithSegmentItem(IRatDocument document, Guid segmentItemId)
            => document.TagAnchors.TryFind(segmentItemId.ToString()).ToOption();

        /// <summary>
        /// Links the tag and the anchor both ways: the tag's AnchorRef holds the anchor id and the
        /// anchor's Tags holds the tag id. The anchor is saved and announced for change tracking
        /// before the tag id is added. The caller adds the tag itself to the document.
        /// </summary>
        private IXbrlTag AddTagToNewTagAnchor(IRatDocument document, Guid segmentItemId)
        {
            // The period comes from the reporting settings' current period category and the
            // selected node's period and label types.
            var period = GetXbrlPeriod(_reportingSettingsService.CurrentPeriodCategoryId);
            var tag = CreateTag(segmentItemId, period);
            var tagAnchor = _tagAnchorFactory.Create(segmentItemId.ToString(), document);
            tag.AnchorRef = tagAnchor.Id;
            // Must be set before the change-tracking event is published, because that payload
            // carries this segment id.
            tagAnchor.DocumentSegmentId = segmentItemId;
            tagAnchor.Data = CreateDataObject(period);
            document.TagAnchors.Add(tagAnchor);
            document.TagAnchors.SaveChanges();
            AddTagAnchorToSegmentItemForChangeTracking(tagAnchor);
            tagAnchor.Tags.Add(tag.Id);
            return tag;
        }

        /// <summary>
        /// Adds a tag of the selected concept to the segment's existing anchor, in the anchor's own
        /// period; yields no tag when the anchor already holds one of that concept.
        /// </summary>
        private Option<IXbrlTag> AddTagToExistingTagAnchor(IRatDocument document, ITagAnchor tagAnchor, Guid segmentItemId)
        {
            if (document.XbrlTags.GetTags(tagAnchor.Tags).Any(IsTagOfSelectedNode))
            {
                return Option<IXbrlTag>.None();
            }

            // Reuses the period stored in the anchor's tagging context. Single throws unless
            // exactly one document period has that id.
            var tag = CreateTag(segmentItemId, document.Periods.Single(p => p.Id == tagAnchor.Data.TaggingContext.PeriodId));
            tag.AnchorRef = tagAnchor.Id;
            // Goes through the anchor's tracked action here, unlike the direct Add on a newly
            // created anchor.
            tagAnchor.PerformTrackedAction(ta => ta.Tags.Add(tag.Id));
            return tag.Some();
        }

        private XbrlPeriod GetXbrlPeriod(int currentPeriodCategoryId)
            => _reportingSettingsService.GetPeriodReference(_taxonomyViewModel.SelectedNode.PeriodType, _taxonomyViewModel.SelectedNode.LabelType, currentPeriodCategoryId);

        /// <summary>
        /// The builder variant depends on whether the current document is a DPM document; segment,
        /// concept, dimensional content, entity and period are applied before the tag is taken.
        /// </summary>
        private IXbrlTag CreateTag(Guid segmentItemId, XbrlPeriod period)
        {
            var tag = _xbrlTagBuilderFactory.Create(_currentDocumentService.CurrentDocument.IsDPMDocument)
                                            .SetDocumentSegment(segmentItemId)
                                            .SetTaxonomyNode(_taxonomyViewModel.CurrentTaxonomy, _taxonomyViewModel.SelectedNode)
                                            .SetSegmentAndScenarioContent(ContextElementType.Segment, _taxonomyViewModel.SelectedTagsHypercubes, _taxonomyViewModel.SelectedDimensionReferences)
                                            .SetEntity(_reportingSettingsService.CurrentEntity)
                                            .SetPeriod(period)
                                            .GetTag();

            // For an extension node, CoreSectionNodeId is empty if the node was created manually,
            // or else the section found by its core section code, which must have a value. For a
            // core node the builder's value is kept.
            if (_taxonomyViewModel.IsTaxonomyExtensionSupported)
            {
                tag.CoreSectionNodeId = _taxonomyViewModel.SelectedNode.IsExtension
                                        ? _taxonomyViewModel.SelectedNode.IsManuallyCreated
                                          ? string.Empty
                                          : _taxonomyViewModel.CurrentTaxonomy.GetSectionNodeByCode(_taxonomyViewModel.SelectedNode.CoreSectionCode.Value).Id
                                        : tag.CoreSectionNodeId;

                // Resolves to the id of the section selected in the tagging state; the node's own
                // section is consulted only for extension nodes.
                tag.ExtensionSectionNodeId = _taxonomyViewModel.SelectedNode.IsExtension
                                             && _taxonomyViewModel.SelectedNode.GetSectionNode().Id == _currentlyTaggingStateService.SelectedSection.Id
                                             ? _taxonomyViewModel.SelectedNode.GetSectionNode().Id
                                             : _currentlyTaggingStateService.SelectedSection.Id;
            }

            return tag;
        }

        /// <summary>
        /// The adaptor is called with a null source and an empty string, and the result's type and
        /// tagging context are then set from the selected node and the period.
        /// </summary>
        private IGenericDataObject CreateDataObject(XbrlPeriod period)
        {
            IGenericDataObject data = _manualDataAdaptorFactory().GetDataObject(null, string.Empty);
            data.Type = _taxonomyViewModel.SelectedNode.Type;
            data.TaggingContext = CreateTaggingContext(period);
            return data;
        }

        /// <summary>
        /// Pairs the period with the id of the reporting settings' current entity.
        /// </summary>
        private TaggingContext CreateTaggingContext(XbrlPeriod period)
        {
            return new TaggingContext(period, _reportingSettingsService.CurrentEntity.Id);
        }

        /// <summary>
        /// Publishes the anchor with its segment id so that subscribers can attach it to that
        /// segment item for change tracking.
        /// </summary>
        private void AddTagAnchorToSegmentItemForChangeTracking(ITagAnchor tagAnchor)
        {
            _eventAggregator.GetEvent<TrackableSegmentItemContentAddedEvent>().Publish(new TrackableSegmentItemContentAddedEventPayload(tagAnchor.DocumentSegmentId, tagAnchor));
        }

        /// <summary>
        /// Evaluated in order: a null document fails the first check and short-circuits, so later
        /// checks never read a missing document or a null selected node. Tagging is also blocked in
        /// segment splitter mode.
        /// </summary>
        private bool CanTagSegment(Guid? segmentHierarchyItemId)
        {
            return IsFreeFormatNotBasedOnTemplateDocument(_currentDocumentService.CurrentDocument)
                   && IsNotDocumentRootSelected(segmentHierarchyItemId, _currentDocumentService.CurrentDocument)
                   && _taxonomyViewModel.SelectedNode != null
                   && IsTaxonomyNodeSuitableForTagging(_taxonomyViewModel.SelectedNode)
                   && _applicationModeState.ApplicationMode != ApplicationMode.SegmentSplitter;
        }

        /// <summary>
        /// Only free-format documents qualify: not DPM and not created from a template.
        /// </summary>
        private static bool IsFreeFormatNotBasedOnTemplateDocument(IRatDocument document)
        {
            return document is not null && !document.IsDPMDocument && !document.IsBasedOnTemplate;
        }

        /// <summary>
        /// The hierarchy root itself can never be tagged; a null id is resolved to the current
        /// hierarchy item before the comparison.
        /// </summary>
        private bool IsNotDocumentRootSelected(Guid? segmentHierarchyItemId, IDocumentSegmentsContainer document)
            => GetSegmentItemId(segmentHierarchyItemId) != document.DocumentSegments.SegmentHierarchy.Root.Id;

        /// <summary>
        /// An explicit id takes precedence over the current hierarchy item.
        /// </summary>
        private Guid GetSegmentItemId(Guid? segmentHierarchyItemId) => segmentHierarchyItemId ?? _currentDocumentService.CurrentHierarchyItemId;

        /// <summary>
        /// Only concrete concepts in the item substitution group are accepted.
        /// </summary>
        private static bool IsTaxonomyNodeSuitableForTagging(TaxonomyNodeBase taxonomyNode) =>
                taxonomyNode.IsAbstract == false
                && taxonomyNode.SubstitutionGroup == SubstitutionGroupType.Item;

        /// <summary>
        /// Duplicates are detected by element name matching the selected node's name.
        /// </summary>
        private bool IsTagOfSelectedNode(IXbrlTag t) => t.ElementName == _taxonomyViewModel.SelectedNode.Name;

        #endregion
    }

    /// <summary>
    /// Turns a TagSegmentItemRequestedEvent into a run of the segment command for the event's
    /// segment item.
    /// </summary>
    internal sealed class TagSegmentItemMonitor : IHandles<TagSegmentItemRequestedEvent>
    {
        #region private fields

        private readonly ITagSegmentItemCommand _tagSegmentItemCommand;

        #endregion

        #region constructor

        public TagSegmentItemMonitor(ITagSegmentItemCommand tagSegmentItemCommand)
        {
            EnsureThat.Ensure.That(tagSegmentItemCommand, nameof(tagSegmentItemCommand)).IsNotNull();

            _tagSegmentItemCommand = tagSegmentItemCommand;
        }

        #endregion

        #region IHandles<TagSegmentItemRequestedEvent> implementation

        /// <summary>
        /// Skips events for which the command reports that it cannot run, so a disabled command is
        /// never executed by this path.
        /// </summary>
        public void Handle(TagSegmentItemRequestedEvent @event)
        {
            if (_tagSegmentItemCommand.CanExecute(@event.SegmentItemId) == false)
            {
                return;
            }

            _tagSegmentItemCommand.Execute(@event.SegmentItemId);
        }

        #endregion
    }
}
