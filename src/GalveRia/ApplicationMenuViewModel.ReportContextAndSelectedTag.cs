/*
 * Exposes the reporting context and the state of the contextually selected tag and its anchor to
 * the application menu's bindings. Many properties are recomputed on read from the current
 * document service, the selected tags and `_dataTagAnchors`. `ContextualSelectedTagAnchor`
 * resolves the single selected anchor and moves property-changed subscriptions to it, and most
 * selected-tag properties build on it. Setters for the selected tag's entity, unit, period and
 * reverse signage push the value onto the selected tags through the Apply methods. Edits to data
 * values, suppression, names and periods mark the current document dirty. Data values are kept in
 * invariant form and shown in the document's format culture.
 */
namespace GalveRia
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using Common;
    using Common.Events;
    using Common.Extensions;
    using Common.Helpers;
    using Common.ViewModelInfrastructure;

    using DocumentSegments.Contracts.Events;

    using GalveRia.Commands;
    using Data;
    using Data.Events;
    using Data.Interfaces;
    using Dialogs;
    using FixedFormatTables.Contracts;
    using GalveRia.Properties;
    using Services;
    using Services.Application.Events;
    using Services.Contracts;
    using Services.Contracts.Events;
    using Services.Presentation.Contracts;
    using Services.Presentation.Contracts.Events;

    using SuccincT.Options;

    using Telerik.Windows.Controls.Docking;

    using TaxonomyData;
    using TaxonomyData.Enums;
    using TaxonomyData.Helpers;

    using Commands = GalveRia.Commands;

    /// <summary>
    /// Model the application menu.
    /// </summary>
    public partial class ApplicationMenuViewModel : ViewModel,
        IDataErrorInfo,
        IBulkUpdateManager,
        IReportingSettingsService,
        ITaxonomyTaggingModeService,
        IHandles<CurrentDocumentSegmentChangedEvent>,
        IHandles<SegmentCreatedAndAddedToHierarchyEvent>,
        IHandles<AnchorsCollectionChangedEvent>,
        IHandles<TagsCollectionChangedEvent>,
        IHandles<BackstageStatusChangeRequestedEvent>,
        IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>,
        IHandles<CurrentDocumentChangedEvent>,
        IHandles<ChangeSelectionRequestedEvent>,
        IHandles<UpdateTagsRequestedEvent>,
        IHandles<MigrateInitializedTablesRequestedEvent>,
        IHandles<DocumentTablesInitializedEvent>,
        IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>,
        IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>,
        IHandles<DocumentLockChangedEvent>,
        IHandles<ActiveTaxonomyChangedEvent>,
        IDocumentEditorStateAware
    {
        /// <summary>
        /// Gets the list of valid PeriodTypes.
        /// </summary>
        public List<string> PeriodTypes =>
            EnumHelper
                .AsList<PeriodType>()
                .Select(enumMember => enumMember.GetDescription())
                .ToList();

        /// <summary>
        /// Gets the list of valid PeriodRoles.
        /// </summary>
        public List<string> PeriodRoles =>
            EnumHelper
                .AsList<PeriodRole>()
                .Select(enumMember => enumMember.GetDescription())
                .ToList();

        /// <summary>
        /// Gets the current document.
        /// </summary>
        public IRatDocument CurrentDocument => _currentDocumentService.CurrentDocument;

        /// <summary>
        /// Gets a value indicating whether [document is based on template].
        /// </summary>
        /// <value>
        /// <c>true</c> if [document is based on template]; otherwise, <c>false</c>.
        /// </value>
        public bool IsBasedOnTemplate => CurrentDocument?.IsBasedOnTemplate ?? false;

        /// <summary>
        /// Gets the entities.
        /// </summary>
        public ObservableCollection<XbrlEntity> Entities
        {
            // Builds a new collection from the current document's entities on each read, or an
            // empty one when no document is open. Adding or removing items on the returned
            // collection does not change the document's list, and bindings see new contents only
            // when this property is notified.
            get
            {
                return
                    _currentDocumentService.CurrentDocument != null
                        ? new ObservableCollection<XbrlEntity>(_currentDocumentService.CurrentDocument.Entities)
                        : new ObservableCollection<XbrlEntity>();
            }
        }

        /// <summary>
        /// Gets or sets the current entity.
        /// </summary>
        public XbrlEntity CurrentEntity
        {
            get { return _currentEntity; }
            // Only stores the entity and notifies. Unlike `ContextualSelectedTagEntity`, setting
            // the current entity does not apply anything to the selected tags.
            set
            {
                _currentEntity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the periods.
        /// </summary>
        public ObservableCollection<XbrlPeriod> Periods
        {
            // Uses the same snapshot approach as `Entities`: a new copy of the document's periods
            // on each read, empty without a document. `ContextualSelectedTagValidPeriods` filters
            // this copy, so it gets a fresh list as well.
            get
            {
                return _currentDocumentService.CurrentDocument != null
                    ? new ObservableCollection<XbrlPeriod>(_currentDocumentService.CurrentDocument.Periods)
                    : new ObservableCollection<XbrlPeriod>();
            }
        }

        /// <summary>
        /// Gets or sets the current period.
        /// </summary>
        public XbrlPeriod CurrentPeriod
        {
            get { return _currentPeriod; }
            // Only stores and notifies; no tags are touched, which contrasts with the
            // `ContextualSelectedTagPeriod` setter.
            set
            {
                _currentPeriod = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the period categories for the document.
        /// </summary>
        public ObservableCollection<PeriodCategory> PeriodCategories { get; set; }

        /// <summary>
        /// Gets the identifier of the current period category.
        /// </summary>
        public int CurrentPeriodCategoryId => PeriodCategories.SingleOrDefault(pc => pc.IsSelected)?.CategoryId ?? -1;

        /// <summary>
        /// Gets all units available for the taxonomy.
        /// </summary>
        public ReadOnlyCollection<XbrlUnit> ApplicationUnits
        {
            // Wraps the backing list in a read-only view on each read. The view reflects later
            // changes to `_applicationUnits`, but callers cannot add or remove units through it.
            get { return new ReadOnlyCollection<XbrlUnit>(_applicationUnits); }
        }

        /// <summary>
        /// Gets available units filtered by type.
        /// </summary>
        public ObservableCollection<XbrlUnit> Units { get; private set; }

        /// <summary>
        /// Gets filtered units filtered by a type.
        /// </summary>
        public ObservableCollection<XbrlUnit> FilteredUnits { get { return new ObservableCollection<XbrlUnit>(_filteredUnits); } }

        /// <summary>
        /// Gets a list of units that are currencies.
        /// </summary>
        public ObservableCollection<XbrlUnit> Currencies
        {
            get
            {
                // Keeps only plain currency units: the numerator must be a currency measure and
                // the unit must not be a division. For example, a unit of currency per share is
                // excluded even though its numerator is a currency.
                return ApplicationUnits.Where(u => u.Numerator.Type == MeasureType.Currency && u.IsDivide == false).ToObservableCollection();
            }
        }

        /// <summary>
        /// Gets or sets the current currency.
        /// </summary>
        public XbrlUnit CurrentCurrency
        {
            get { return _currentCurrency; }
            // Only stores and notifies; the chosen currency is not applied to any tag here.
            set
            {
                _currentCurrency = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the source data scales.
        /// </summary>
        public ObservableCollection<IScale> SourceDataScales => new ObservableCollection<IScale>(_dataObjectScaleService.GetSourceDataScales());

        /// <summary>
        /// Gets the data scales based on the document's source data scale.
        /// </summary>
        public ObservableCollection<IScale> DestinationScales => new ObservableCollection<IScale>(_dataObjectScaleService.GetDestinationScales());

        /// <summary>
        /// Gets or sets the tag available for edit properties window.
        /// </summary>
        public ObservableCollection<IXbrlDisplayItem> TagsForEdit { get => _tagsForEdit ?? (_tagsForEdit = new ObservableCollection<IXbrlDisplayItem>()); set { _tagsForEdit = value; OnPropertyChanged(); } }

        /// <summary>
        /// Gets the ContextualSelectedTags.
        /// </summary>
        public ObservableCollection<IXbrlDisplayItem> ContextualSelectedTags => _contextualSelectedTags ?? (_contextualSelectedTags = new ObservableCollection<IXbrlDisplayItem>());

        /// <summary>
        /// Gets the ContextualSelectedTag.
        /// </summary>
        public IXbrlTag ContextualSelectedTag { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [should hide the autotag pane] in the context menu.
        /// </summary>
        public bool ShouldHideAutoTagPane
        {
            get { return _shouldHideAutoTagPane; }

            set { SetValue(ref _shouldHideAutoTagPane, value); }
        }

        /// <summary>
        /// Gets the consolidated dimension references virtual tag.
        /// </summary>
        private IXbrlTag GetConsolidatedDimensionReferencesVirtualTag()
        {
            // Creates a temporary tag under a fresh GUID identifier, flagged by whether the
            // current document is DPM, so an open document is required. The tag is only returned
            // and carries the dimension references that the selected data tags have in common.
            IXbrlTag virtualTag = _xbrlTagFactory.Create(Guid.NewGuid().ToString(), CurrentDocument.IsDPMDocument);

            // Only `XbrlTagData` items take part and other display items in the selection are
            // ignored. The size of this filtered list is the count that a reference has to reach
            // below.
            List<XbrlTagData> selectedTags = ContextualSelectedTags.Where(tag => tag is XbrlTagData).Select(tag => (XbrlTagData)tag).ToList();

            // Scenario and segment references are counted separately, keyed by the reference
            // types' own equality. The same member appearing under scenario in one tag and under
            // segment in another is therefore not combined.
            Dictionary<BaseDomainMemberReference, int> scenarioReferenceCounter = new Dictionary<BaseDomainMemberReference, int>();
            Dictionary<BaseDomainMemberReference, int> segmentReferenceCounter = new Dictionary<BaseDomainMemberReference, int>();

            foreach (XbrlTagData selectedTag in selectedTags)
            {
                // Only typed and explicit domain member references are counted. A reference of any
                // other kind matches neither check and never reaches the virtual tag.
                foreach (BaseDomainMemberReference scenarioReference in selectedTag.ScenarioContent)
                {
                    if (scenarioReference is TypedDomainMemberReference)
                    {
                        TypedDomainMemberReference reference = scenarioReference as TypedDomainMemberReference;

                        if (!scenarioReferenceCounter.Keys.Contains(reference))
                        {
                            scenarioReferenceCounter.Add(reference, 1);
                        }
                        else
                        {
                            scenarioReferenceCounter[reference]++;
                        }
                    }

                    if (scenarioReference is ExplicitDomainMemberReference)
                    {
                        ExplicitDomainMemberReference reference = scenarioReference as ExplicitDomainMemberReference;

                        if (!scenarioReferenceCounter.Keys.Contains(reference))
                        {
                            scenarioReferenceCounter.Add(reference, 1);
                        }
                        else
                        {
                            scenarioReferenceCounter[reference]++;
                        }
                    }
                }

                // Segment references are tallied exactly like the scenario references above, but
                // into their own counter.
                foreach (BaseDomainMemberReference segmentReference in selectedTag.SegmentContent)
                {
                    if (segmentReference is TypedDomainMemberReference)
                    {
                        TypedDomainMemberReference reference = segmentReference as TypedDomainMemberReference;

                        if (!segmentReferenceCounter.Keys.Contains(reference))
                        {
                            segmentReferenceCounter.Add(reference, 1);
                        }
                        else
                        {
                            segmentReferenceCounter[reference]++;
                        }
                    }

                    if (segmentReference is ExplicitDomainMemberReference)
                    {
                        ExplicitDomainMemberReference reference = segmentReference as ExplicitDomainMemberReference;

                        if (!segmentReferenceCounter.Keys.Contains(reference))
                        {
                            segmentReferenceCounter.Add(reference, 1);
                        }
                        else
                        {
                            segmentReferenceCounter[reference]++;
                        }
                    }
                }
            }

            // A reference is kept when its count equals the number of selected data tags. For
            // example, with three tags, a member found once in each of them reaches 3 and is kept,
            // while one found in only two tags reaches 2 and is dropped. With no data tags
            // selected, both counters stay empty and both lists come out empty.
            virtualTag.ScenarioContent = scenarioReferenceCounter.Keys.Where(key => scenarioReferenceCounter[key] == selectedTags.Count).ToList();
            virtualTag.SegmentContent = segmentReferenceCounter.Keys.Where(key => segmentReferenceCounter[key] == selectedTags.Count).ToList();

            // The taxonomy id is set only when all selected data tags share exactly one distinct
            // id. With mixed taxonomies, or with no tags, it keeps whatever the factory assigned.
            List<string> taxonomyIds = selectedTags.Select(tag => tag.TaxonomyId).Distinct().ToList();

            if (taxonomyIds.Count == 1)
            {
                virtualTag.TaxonomyId = taxonomyIds.ToList()[0];
            }

            return virtualTag;
        }

        /// <summary>
        /// Gets or sets the ContextualSelectedTagEntity.
        /// </summary>
        public XbrlEntity ContextualSelectedTagEntity
        {
            get { return _contextualSelectedTagEntity; }
            // The field is stored before `ApplySelectedEntityToTags` runs, so the new entity is
            // already in place during propagation. The notification comes last.
            set
            {
                _contextualSelectedTagEntity = value;
                ApplySelectedEntityToTags();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the ContextualSelectedTagDebitCreditIndicator.
        /// </summary>
        public BalanceType ContextualSelectedTagDebitCreditIndicator { get; private set; }

        /// <summary>
        /// Gets or sets the ContextualSelectedTagUnit.
        /// </summary>
        public XbrlUnit ContextualSelectedTagUnit
        {
            get { return _contextualSelectedTagUnit; }
            // Follows the same order as the entity setter: store the field, apply the unit to the
            // selected tags, then notify.
            set
            {
                _contextualSelectedTagUnit = value;
                ApplySelectedUnitToTags();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the ContextualSelectedTagPeriod.
        /// </summary>
        public XbrlPeriod ContextualSelectedTagPeriod
        {
            get { return _contextualSelectedTagPeriod; }
            set
            {
                // After storing and applying the period, it also notifies
                // `ValueEditorSelectedTagAnchorPeriod` and `SetRollForwardRelationshipCommand`, so
                // their bindings refresh after a period change. The
                // `ValueEditorSelectedTagAnchorPeriod` setter ends by assigning this property,
                // which is how that property's own notification is raised.
                SetValue(ref _contextualSelectedTagPeriod, value);
                ApplySelectedPeriodToTags();
                OnPropertyChanged(nameof(ValueEditorSelectedTagAnchorPeriod));
                OnPropertyChanged(nameof(SetRollForwardRelationshipCommand));
            }
        }

        /// <summary>
        /// Gets or sets the ContextualSelectedTagCanUseReverseSignageConvention.
        /// </summary>
        public bool ContextualSelectedTagCanUseReverseSignageConvention
        {
            get { return _contextualSelectedTagCanUseReverseSignageConvention; }
            // Only a flag with notification; nothing is pushed to tags. By contrast, the use flag
            // below is applied through `ApplySelectedReverseSignageToTags`.
            set
            {
                _contextualSelectedTagCanUseReverseSignageConvention = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the ContextualSelectTagUseReverseSignageConvention.
        /// </summary>
        public bool ContextualSelectTagUseReverseSignageConvention
        {
            get { return _contextualSelectTagUseReverseSignageConvention; }
            set
            {
                // Stored first so the new flag is in place when
                // `ApplySelectedReverseSignageToTags` pushes it to the selected tags.
                _contextualSelectTagUseReverseSignageConvention = value;
                ApplySelectedReverseSignageToTags();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the a collection of valid periods for the selected tag.
        /// </summary>
        public ObservableCollection<XbrlPeriod> ContextualSelectedTagValidPeriods
        {
            get
            {
                ObservableCollection<XbrlPeriod> periods;

                // Offers only the document periods whose type matches
                // `_contextualSelectedTagValidPeriodType`, ordered by category id and then by
                // role. For example, matching periods with categories 2, 1, 2 come out as 1, 2, 2,
                // and the two category-2 periods are ordered by role. `NotApplicable` yields an
                // empty list.
                if (_contextualSelectedTagValidPeriodType != PeriodType.NotApplicable)
                {
                    periods =
                        new ObservableCollection<XbrlPeriod>(Periods.Where(period => period.Type == _contextualSelectedTagValidPeriodType).ToList()
                            .OrderBy(period => period.CategoryId).ThenBy(period => period.Role).ToList());
                }
                else
                {
                    periods = new ObservableCollection<XbrlPeriod>();
                }

                return periods;
            }
        }

        /// <summary>
        /// Gets or sets the countries.
        /// </summary>
        public ObservableCollection<Country> Countries { get; set; }

        /// <summary>
        /// Gets a value indicating whether [multiple tags selected].
        /// </summary>
        public bool MultipleTagsSelected => ContextualSelectedTags.Count > 1;

        /// <summary>
        /// Gets the ContextualSelectedTagDataObject.
        /// </summary>
        public IGenericDataObject ContextualSelectedTagDataObject
        {
            get
            {
                // Stays null unless `ContextualSelectedTagAnchor` resolves exactly one anchor.
                // Reading this property therefore also runs that getter's lookup and subscription
                // handling.
                IGenericDataObject dataObject = null;

                if (ContextualSelectedTagAnchor != null)
                {
                    dataObject = ContextualSelectedTagAnchor.Data;
                }

                return dataObject;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ContextualSelectedTagDataObject is the value enabled.
        /// </summary>
        public bool ContextualSelectedTagDataObjectIsValueEnabled =>
            (CurrentDocument == null || ContextualSelectedTagAnchor == null
                || ContextualSelectedTagAnchor.Data.IsValueEnabled == true) && !(ContextualSelectedTagDataObjectAdaptorType == typeof(ManualDataAdaptor).FullName
                                                                                 && CurrentDocument.IsLocked == true);

        /// <summary>
        /// Gets or sets the ContextualSelectedTagDataObjectDataAdaptorType.
        /// </summary>
        public string ContextualSelectedTagDataObjectAdaptorType
        {
            get
            {
                // Returns an empty string rather than null when no data object exists. Because of
                // this, the manual-adaptor comparison in
                // `ContextualSelectedTagDataObjectIsValueEnabled` is false without a selection and
                // needs no null check.
                if (ContextualSelectedTagDataObject == null)
                {
                    return string.Empty;
                }

                return ContextualSelectedTagDataObject.AdaptorType;
            }

            set
            {
                // A null value from the binding is ignored. Otherwise `SetDataAdaptorDetails`
                // receives the new adaptor type together with the current one, read from the
                // getter before anything changes. The data object is notified afterwards so
                // dependent bindings re-read it.
                if (value == null)
                {
                    return;
                }

                SetDataAdaptorDetails(value, ContextualSelectedTagDataObjectAdaptorType);
                OnPropertyChanged(nameof(ContextualSelectedTagDataObject));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is selected data object suppressed].
        /// </summary>
        public bool ContextualSelectedTagDataObjectIsSuppressed
        {
            get
            {
                return ContextualSelectedTagDataObject != null && ContextualSelectedTagDataObject.DoNotPrint;
            }

            set
            {
                // The document is marked dirty only when a data object exists. The notification is
                // raised in both cases, so a binding re-reads the getter, which returns false
                // without a data object.
                if (ContextualSelectedTagDataObject != null)
                {
                    ContextualSelectedTagDataObject.DoNotPrint = value;
                    CurrentDocument.IsDirty = true;
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether SelectedDataObjectSuppressWhenPrinting is enabled.
        /// </summary>
        public bool IsEnabledSelectedDataObjectSuppressWhenPrinting => ContextualSelectedTagAnchor != null;

        /// <summary>
        /// Gets a value indicating whether the selected data object source scale is enabled.
        /// </summary>
        public bool IsEnabledSelectedDataObjectSourceScale =>
            ContextualSelectedTagDataObject?.IsSourceScaleEnabled ?? false;

        /// <summary>
        /// Gets a value indicating whether the the selected data object destination scale is enabled.
        /// </summary>
        public bool IsEnabledSelectedDataObjectDestinationScale => CurrentDocument?.IsDPMDocument == false ? ContextualSelectedTagDataObject?.IsDestinationScaleEnabled ?? false : false;

        /// <summary>
        /// Gets a value indicating whether the SelectedDataObject's SignificantDecimals is enabled.
        /// </summary>
        public bool IsEnabledSelectedDataObjectSignificantDecimals => ContextualSelectedTagDataObject?.IsSignificantDecimalsEnabled ?? false ?
            !_validationService.IsIntegerType(ContextualSelectedTagDataObject.Type, GetContextualSelectedTag()?.TaxonomyId) : false;

        /// <summary>
        /// Gets a value indicating whether ContextualSelectedTagDataObject's RoundingAdjustment is enabled.
        /// </summary>
        public bool IsEnabledSelectedDataObjectRoundingAdjustment => ContextualSelectedTagDataObject != null && ContextualSelectedTagDataObject.IsRoundingAdjustmentEnabled &&
            !ContextualSelectedTagDataObject.Type.Equals("xbrli:nonNegativeIntegerItemType");

        /// <summary>
        /// Gets a value indicating whether IsEnabledSelectedDataObjectReverseSignage is enabled.
        /// </summary>
        public bool IsEnabledSelectedDataObjectReverseSignage => ContextualSelectedTagDataObject != null &&
            !ContextualSelectedTagDataObject.Type.Equals("xbrli:nonNegativeIntegerItemType");

        /// <summary>
        /// Gets the value editor source position.
        /// </summary>
        public string ValueEditorSourcePosition
        {
            get
            {
                // Three cases, in priority order. In automatic mode with an anchor, the header
                // shows the anchor position. Otherwise, a DPM document with an anchor shows the
                // position of the table cell found by the anchor id. Otherwise only the header is
                // shown. In automatic mode, even a DPM document takes the first branch.
                if (_applicationModeState.ApplicationMode == ApplicationMode.Automatic && ContextualSelectedTagAnchor != null)
                {
                    return GalveRia.Properties.Resources.ValueEditorViewSourceGroupBoxHeader + " " +
                        string.Format(
                            GalveRia.Properties.Resources
                                .ValueEditorViewTagAnchorPositionPattern,
                            ContextualSelectedTagAnchor.Position);
                }

                if (CurrentDocument?.IsDPMDocument == true && ContextualSelectedTagAnchor != null)
                {
                    // The cell returned by `GetCellByAnchorRef` is used without a null check, so
                    // this branch relies on each anchor of a DPM document having a table cell.
                    ITableDataCellItem cell =
                        CurrentDocument.TableCells.GetCellByAnchorRef(
                            ContextualSelectedTagAnchor.Id);
                    return GalveRia.Properties.Resources.ValueEditorViewSourceGroupBoxHeader + " " +
                        string.Format(
                            GalveRia.Properties.Resources
                                .ValueEditorViewTagAnchorPositionPattern,
                            cell.Position);
                }

                return GalveRia.Properties.Resources
                    .ValueEditorViewSourceGroupBoxHeader;
            }
        }

        /// <summary>
        /// Gets the value editor tag anchor name.
        /// </summary>
        public string ValueEditorTagAnchorName
        {
            get
            {
                // Only non-DPM documents show the anchor position in the name header. With no
                // document, the null-conditional comparison gives null, which is not false, so the
                // plain header is returned.
                if (CurrentDocument?.IsDPMDocument == false && ContextualSelectedTagAnchor != null)
                {
                    return GalveRia.Properties.Resources
                            .ValueEditorViewNameGroupBoxHeader + " " +
                        string.Format(
                            GalveRia.Properties.Resources
                                .ValueEditorViewTagAnchorPositionPattern,
                            ContextualSelectedTagAnchor.Position);
                }

                return GalveRia.Properties.Resources
                    .ValueEditorViewNameGroupBoxHeader;
            }
        }

        /// <summary>
        /// Gets the value editor tag anchor suggested name.
        /// </summary>
        public string ValueEditorTagAnchorSuggestedName
        {
            get
            {
                // Uses the same non-DPM and anchor condition as the name header. The suggestion
                // comes from the naming service, which receives both the anchor and the document;
                // otherwise the result is an empty string.
                if (CurrentDocument?.IsDPMDocument == false &&
                    ContextualSelectedTagAnchor != null)
                {
                    return _tagAnchorNamingService.GetTagAnchorSuggestedName(
                        ContextualSelectedTagAnchor, CurrentDocument);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the valid document period for selected tag.
        /// </summary>
        public XbrlPeriod ValueEditorSelectedTagAnchorPeriod
        {
            // Reads the period from the anchor's tagging context, or null when no single anchor is
            // selected.
            get { return ContextualSelectedTagAnchor?.Data.TaggingContext.Period; }

            set
            {
                // The anchor is read once into a local, because each access to
                // `ContextualSelectedTagAnchor` reruns its lookup and subscription logic.
                ITagAnchor anchor = ContextualSelectedTagAnchor;

                // Nothing happens for a null period, for no single selected anchor, or when the
                // anchor already has this period. Re-selecting the same period therefore neither
                // rewrites tags nor dirties the document.
                if (value == null || anchor == null || anchor.Data.TaggingContext.Period.Equals(value))
                {
                    return;
                }

                // Tags are updated by anchor id and period id first, then the document is marked
                // dirty. Only then is `ContextualSelectedTagPeriod` assigned, which applies the
                // period to the selected tags and raises the notification for this property.
                UpdateTagsPeriod(anchor.Id, value.Id, true);

                CurrentDocument.MakeDirty();

                ContextualSelectedTagPeriod = value;
            }
        }

        /// <summary>
        /// Gets or sets the ContextualSelectedTagDataObjectAdaptorTypeCanChange.
        /// </summary>
        public bool ContextualSelectedTagDataObjectAdaptorTypeCanChange
        {
            get
            {
                // Requires a data object, full license access and the stored flag, and the license
                // is checked on every read. The setter also notifies the tooltip, because the
                // tooltip is derived from this getter.
                return ContextualSelectedTagDataObject != null && _licenseService.CheckAccess(LicenseType.Full)
                    && _contextualSelectedTagDataObjectAdaptorTypeCanChange;
            }

            set
            {
                _contextualSelectedTagDataObjectAdaptorTypeCanChange = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ContextualSelectedTagDataObjectAdaptorTypeCanChangeTooltip));
            }
        }

        /// <summary>
        /// Gets the tooltip for changing the data adaptor of the selected data object.
        /// </summary>
        public string ContextualSelectedTagDataObjectAdaptorTypeCanChangeTooltip
        {
            get
            {
                // Returns empty text whenever the getter above is false, and the resource text
                // otherwise.
                if (!ContextualSelectedTagDataObjectAdaptorTypeCanChange)
                {
                    return string.Empty;
                }

                return GalveRia.Properties.Resources.ApplicationMenuViewModelCannotChangeAdaptorTooltip;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ContextualSelectedTagDataObjectSupportsConfiguration.
        /// </summary>
        public bool ContextualSelectedTagDataObjectSupportsConfiguration
        {
            get
            {
                // False without a data object; otherwise it reflects the data object's own
                // `SupportsConfiguration` flag.
                return ContextualSelectedTagDataObject != null && ContextualSelectedTagDataObject.SupportsConfiguration;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ContextualSelectedTag's IsOverrideable is selected.
        /// </summary>
        public bool ContextualSelectedTagIsOverrideable
        {
            get
            {
                bool isOverrideable = false;

                // Reported only for a single selection. With several tags selected, the answer is
                // false even when the tags are overrideable.
                if (!MultipleTagsSelected && ContextualSelectedTag != null)
                {
                    isOverrideable = ContextualSelectedTag.IsOverrideable;
                }

                return isOverrideable;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ContextualSelectedTag's IsOverridden is selected.
        /// </summary>
        public bool ContextualSelectedTagIsOverridden
        {
            get
            {
                bool isOverridden = false;

                // Follows the same single-selection rule as `IsOverrideable`: false with several
                // tags or with none.
                if (!MultipleTagsSelected && ContextualSelectedTag != null)
                {
                    isOverridden = ContextualSelectedTag.IsOverridden;
                }

                return isOverridden;
            }

            set
            {
                // With several tags selected, the assignment is dropped and no notification is
                // raised. With a single selection but no tag, only the notification is raised.
                if (!MultipleTagsSelected)
                {
                    if (ContextualSelectedTag != null)
                    {
                        ContextualSelectedTag.IsOverridden = value;
                    }

                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the ContextualSelectedTag Data Override Value.
        /// </summary>
        public string ContextualSelectedTagOverrideDataValue
        {
            get
            {
                string overrideDataValue = string.Empty;

                // Returns an empty string for multiple selection, no tag, or a tag without data;
                // otherwise it returns the tag's raw data value.
                if (!MultipleTagsSelected &&
                    ContextualSelectedTag != null &&
                    ContextualSelectedTag.Data != null)
                {
                    overrideDataValue = ContextualSelectedTag.Data.Value;
                }

                return overrideDataValue;
            }

            set
            {
                // All four conditions must hold or the value is discarded. Unlike the overridden
                // flag, a successful write also marks the document dirty.
                if (value != null &&
                    !MultipleTagsSelected &&
                    ContextualSelectedTag != null &&
                    ContextualSelectedTag.Data != null)
                {
                    ContextualSelectedTag.Data.Value = value;
                    CurrentDocument.IsDirty = true;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the ContextualSelectedTag Data Override Enum Value.
        /// </summary>
        public EnumMember ContextualSelectedTagOverrideDataEnumValue
        {
            get
            {
                // Looks up the enumeration item whose value equals the tag's data value. The
                // result is null when there is no override value or no item matches.
                if (!string.IsNullOrEmpty(ContextualSelectedTagOverrideDataValue))
                {
                    EnumMember selectedItem =
                        ContextualSelectedTagItems.Where(item => item.Value == ContextualSelectedTag.Data.Value)
                            .FirstOrDefault();

                    if (selectedItem != null)
                    {
                        return selectedItem;
                    }
                }

                return null;
            }

            set
            {
                // Goes through `ContextualSelectedTagOverrideDataValue`, so the same
                // single-selection checks and dirty marking apply. Null is ignored.
                if (value != null)
                {
                    ContextualSelectedTagOverrideDataValue = value.Value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the selected tag anchor.
        /// </summary>
        public ITagAnchor ContextualSelectedTagAnchor
        {
            get
            {
                ITagAnchor newTagAnchor = null;

                // Resolves an anchor only when a document is open and `_dataTagAnchors` holds
                // exactly one id. Zero or several ids leave `newTagAnchor` null.
                if (CurrentDocument != null && _dataTagAnchors.Count == 1)
                {
                    bool toReload = true;

                    // Reuses the cached anchor when its id matches, which skips the timed lookup
                    // in the document's anchor collection.
                    if (_contextualSelectedTagAnchor != null && _contextualSelectedTagAnchor.Id == _dataTagAnchors[0])
                    {
                        toReload = false;
                        newTagAnchor = _contextualSelectedTagAnchor;
                    }

                    if (toReload)
                    {
                        var msg = PerformanceHelper.Start(
                            $"{nameof(ContextualSelectedTagAnchor)}.get() - called.");

                        newTagAnchor = CurrentDocument.TagAnchors.TryFind(_dataTagAnchors[0]);

                        PerformanceHelper.Stop(msg);
                    }
                }

                // This getter has side effects. When the resolved anchor differs from the cached
                // one, the handlers are moved from the old anchor and its `Data` to the new one.
                // For example, going from one selected anchor to two makes `newTagAnchor` null, so
                // the old anchor is unsubscribed, the cache is cleared and null is returned.
                // Handlers are attached only on a change, so repeated reads do not add duplicate
                // subscriptions.
                if (_contextualSelectedTagAnchor == newTagAnchor)
                {
                    return newTagAnchor;
                }

                if (_contextualSelectedTagAnchor != null)
                {
                    _contextualSelectedTagAnchor.Data.PropertyChanged -= AnchorDataPropertyChanged;
                    _contextualSelectedTagAnchor.PropertyChanged -= AnchorPropertyChanged;
                    _contextualSelectedTagAnchor = null;
                }

                if (newTagAnchor != null)
                {
                    _contextualSelectedTagAnchor = newTagAnchor;
                    _contextualSelectedTagAnchor.Data.PropertyChanged += AnchorDataPropertyChanged;
                    _contextualSelectedTagAnchor.PropertyChanged += AnchorPropertyChanged;
                }

                return newTagAnchor;
            }
        }

        /// <summary>
        /// Gets or sets the selected tag anchor's Name.
        /// </summary>
        public string ContextualSelectedTagAnchorName
        {
            get
            {
                // Returns the last value set through this property, not the name stored on the
                // anchor.
                return _contextualSelectedTagAnchorName;
            }

            set
            {
                // Without a resolved anchor, the value is dropped and the field keeps its previous
                // content.
                if (ContextualSelectedTagAnchor == null)
                {
                    return;
                }

                // Rejects names made only of whitespace, such as two spaces, with an
                // `ArgumentException`. Null and empty values are accepted.
                if (!string.IsNullOrEmpty(value) && string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException(Resources.TagAnchorNameErrorMessage);
                }

                _contextualSelectedTagAnchorName = value;
                // The field keeps the text as entered, while the anchor receives the trimmed text
                // as an option.
                ContextualSelectedTagAnchor.Name = _contextualSelectedTagAnchorName?.Trim().AsStringOption();

                // The anchor is updated in the collection and the changes are saved before the
                // document is marked dirty.
                CurrentDocument.TagAnchors.Update(ContextualSelectedTagAnchor);
                CurrentDocument.TagAnchors.SaveChanges();

                CurrentDocument.MakeDirty();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [selected tag data object value is valid].
        /// </summary>
        internal bool ContextualSelectedTagDataObjectValueIsValid { get; set; }

        /// <summary>
        /// Gets or sets the selected data object's enumerated value.
        /// </summary>
        public EnumMember ContextualSelectedTagDataObjectEnumValue
        {
            get
            {
                // Compares the items with the culture-formatted value from
                // `ContextualSelectedTagDataObjectValue`. That read also reruns its validation.
                // The result is null when no item matches.
                return
                    ContextualSelectedTagItems.Where(item => item.Value == ContextualSelectedTagDataObjectValue)
                        .FirstOrDefault();
            }

            set
            {
                // Null selections are ignored. A chosen item's value is written through the
                // document-culture setter, `ContextualSelectedTagDataObjectValue`.
                if (value != null)
                {
                    ContextualSelectedTagDataObjectValue = value.Value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected data object's invariant culture value.
        /// </summary>
        public string ContextualSelectedTagDataObjectInvariantCultureValue
        {
            get
            {
                // Returns the stored value unformatted, unlike
                // `ContextualSelectedTagDataObjectValue`, which converts it to the document's
                // format culture.
                if (ContextualSelectedTagDataObject == null)
                {
                    return string.Empty;
                }

                return ContextualSelectedTagDataObject.Value;
            }

            set
            {
                // Shares the update path with the value setter below; the only difference is the
                // culture name passed, invariant here and the document's format culture there.
                UpdateContextualSelectedTagDataObjectValue(value, CultureInfo.InvariantCulture.Name);
            }
        }

        /// <summary>
        /// Gets or sets the selected data object's value.
        /// </summary>
        public string ContextualSelectedTagDataObjectValue
        {
            get
            {
                string value = string.Empty;

                // Converts the stored value to the document's format culture according to the data
                // object's type. It then validates the result, so validation runs as a side effect
                // of every read, including binding refreshes.
                if (ContextualSelectedTagDataObject != null)
                {
                    value = _dataService.GetFormatCultureBasedValue(CurrentDocument.FormatCulture, ContextualSelectedTagDataObject.Type, ContextualSelectedTagDataObject.Value);

                    ValidateInputValueWithReportCulture(value);
                }

                return value;
            }

            set
            {
                // Requires an open document, because `FormatCulture` is read before
                // `UpdateContextualSelectedTagDataObjectValue` is called.
                UpdateContextualSelectedTagDataObjectValue(value, CurrentDocument.FormatCulture);
            }
        }
    }
}
