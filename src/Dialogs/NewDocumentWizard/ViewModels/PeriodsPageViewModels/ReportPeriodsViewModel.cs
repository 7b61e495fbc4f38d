/*
 * Produces the list of report periods, the current one plus comparatives, from the report date,
 * frequency, comparative count and culture through IPeriodsService, and keeps that list in step
 * with wizard events. A template change sets the periods mode, frequency and count, then rebuilds
 * the list. It also collects the template's period ids by role, newest first, and derives the
 * minimal comparative count from the ids that tags and anchors reference. Report date events
 * rebuild the list, and adjust mode unlocks the dates for manual editing. On confirmation the
 * handlers unsubscribe. In from-template mode the template ids are copied onto the periods before
 * the wizard service reads this view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using EnsureThat;
using FluentValidation;
using JetBrains.Annotations;
using Prism.Events;
using TaxonomyData;

namespace Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels
{
    public class ReportPeriodsViewModel : ValidatableViewModel
    {
        /// <summary>
        /// The anchor configuration key and XML attribute that are read to find the period id an
        /// anchor refers to.
        /// </summary>
        private const string ConfigurationVariableKey = "Variable";
        private const string RootItemIdAttributeName = "rootItemID";
        private readonly IPeriodsService _periodsService;
        private readonly IAuthorSettings _authorSettings;
        private readonly IEventAggregator _eventAggregator;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        /// <summary>
        /// Backing list that Periods exposes read-only. Growing the list continues from the start
        /// date of the entry at index _comparativePeriodsCount, so later entries lie further back.
        /// </summary>
        private readonly ObservableCollection<PeriodViewModel> _periods = new ObservableCollection<PeriodViewModel>();
        private Frequency _selectedFrequency;
        /// <summary>
        /// Starts at 1, so the list built in the constructor asks the service for one comparative
        /// period.
        /// </summary>
        private int _comparativePeriodsCount = 1;
        private bool _isAdjustMode;
        private bool _isForPeriodEnding = true;
        private bool _isAsAt;
        private bool _isFromTemplateMode;
        private DateTime _reportDate;
        private int _minimalComparativePeriodsCount;
        /// <summary>
        /// Template period ids per role, ordered newest start date first. They stay null until a
        /// template arrives, which FillPeriodsIdsIfInherited checks.
        /// </summary>
        private List<string> _openingPeriodsIds;
        private List<string> _closingPeriodsIds;
        private List<string> _durationPeriodsIds;

        public ReportPeriodsViewModel(
            IPeriodsService periodsService,
            IAuthorSettings authorSettings,
            IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService)
        {
             Ensure.That(periodsService, "periodsService").IsNotNull();
             Ensure.That(authorSettings, "authorSettings").IsNotNull();
             Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
             Ensure.That(newDocumentWizardService, "newDocumentWizardService").IsNotNull();

            _periodsService = periodsService;
            _authorSettings = authorSettings;
            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;

            // InitializeMembers must run first, because it sets _reportDate, the Periods wrapper
            // and the culture that RecalculatePeriods passes to the service.
            InitializeMembers();
            AttachHandlers();
            RecalculatePeriods();
        }

        [UsedImplicitly]
        public Frequency SelectedFrequency
        {
            get { return _selectedFrequency; }
            set
            {
                if (!SetValue(ref _selectedFrequency, value, nameof(SelectedFrequency)))
                {
                    return;
                }
                // A changed frequency rebuilds every period from the current report date.
                RecalculatePeriods();
            }
        }

        public bool IsForPeriodEnding
        {
            get { return _isForPeriodEnding; }
            set
            {
                if (!SetValue(ref _isForPeriodEnding, value, nameof(IsForPeriodEnding)))
                {
                    return;
                }
                // The period-ending mode decides whether ArePeriodDatesValid checks anything, so
                // that property is re-announced and the Periods rules are revalidated.
                OnPropertyChanged(nameof(ArePeriodDatesValid));
                ValidateAsync(nameof(Periods));
            }
        }

        public bool IsAsAt
        {
            get { return _isAsAt; }
            set { SetValue(ref _isAsAt, value, nameof(IsAsAt)); }
        }

        public int ComparativePeriodsCount
        {
            get { return _comparativePeriodsCount; }
            set
            {
                if (value == _comparativePeriodsCount)
                {
                    return;
                }

                // Shrinking trims periods from the end and growing appends new ones. The field is
                // updated only afterwards because both helpers read the old count. For example,
                // going from 1 to 3 asks the service for periods starting at index 2, anchored at
                // the start date of Periods[1].
                if (_comparativePeriodsCount > value)
                {
                    RemoveOldComparativePeriods(value);
                }
                if (_comparativePeriodsCount < value)
                {
                    AddNewComparativePeriods(value);
                }

                _comparativePeriodsCount = value;
                OnPropertyChanged(nameof(ComparativePeriodsCount));
                ValidateAsync(nameof(ComparativePeriodsCount));
                // Newly added periods carry the editability the service gave them, so the
                // adjust-mode flags are reapplied to the whole list.
                UpdatePeriodsIsEndDateEditable();
            }
        }

        public bool IsAdjustMode
        {
            get { return _isAdjustMode; }
            set
            {
                if (!SetValue(ref _isAdjustMode, value, nameof(IsAdjustMode)))
                {
                    return;
                }

                // Leaving adjust mode discards manual edits by regenerating the periods. Entering
                // it keeps the current periods and only unlocks their dates.
                if (!value)
                {
                    RecalculatePeriods();
                }

                UpdatePeriodsIsEndDateEditable();
            }
        }

        public bool ArePeriodDatesValid
        {
            get
            {
                if (!IsForPeriodEnding)
                {
                    return true;
                }

                // In period-ending mode, any period whose start date falls after its end date
                // makes the set invalid, and an empty list counts as valid.
                return !Periods.Any(p => p.PeriodStartDate > p.PeriodEndDate);
            }
        }

        public ReadOnlyObservableCollection<PeriodViewModel> Periods { get; private set; }

        [CanBeNull]
        public string ReportFormatCulture { get; set; }

        public bool IsFromTemplateMode
        {
            get { return _isFromTemplateMode; }
            set { SetValue(ref _isFromTemplateMode, value, nameof(IsFromTemplateMode)); }
        }

        public int MinimalComparativePeriodsCount
        {
            get { return _minimalComparativePeriodsCount; }
            set
            {
                if (!SetValue(ref _minimalComparativePeriodsCount, value, nameof(MinimalComparativePeriodsCount)))
                {
                    return;
                }
                OnPropertyChanged(nameof(IsComparativePeriodsCountValid));
                ValidateAsync(nameof(MinimalComparativePeriodsCount));
                ValidateAsync(nameof(ComparativePeriodsCount));
            }
        }

        /// <summary>
        /// For example, a template that references the id at index 2 of a role list gives a minimum
        /// of 2, so a count of 1 is invalid.
        /// </summary>
        public bool IsComparativePeriodsCountValid => ComparativePeriodsCount >= MinimalComparativePeriodsCount;

        private void InitializeMembers()
        {
            // This is only the initial date. Later values arrive through ReportDateChangedEvent.
            _reportDate = _periodsService.GetDefaultReportDate();
            Periods = new ReadOnlyObservableCollection<PeriodViewModel>(_periods);
            OnPropertyChanged(nameof(Periods));
            ReportFormatCulture = _authorSettings.DefaultFormatCulture;
        }

        private void AttachHandlers()
        {
            // Null templates are filtered out, and the false argument makes this a weak
            // subscription.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnWizardTemplateChangedEventPublished, ThreadOption.PublisherThread, false, t => t != null);
            _eventAggregator.GetEvent<IsFromTemplateChangedEvent>().Subscribe(OnIsFromTemplateChangedEventEventPublished);
            _eventAggregator.GetEvent<ReportDateChangedEvent>().Subscribe(OnReportDateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        private void OnPeriodDatesChanged(object sender, EventArgs __)
        {
            UpdateArePeriodDatesValid();
        }

        private void OnWizardTemplateChangedEventPublished(IRatDocument template)
        {
            // Order matters. The mode and frequency are set first, then the count setter trims or
            // extends the existing list, and RecalculatePeriods rebuilds it with the new count.
            // Only then are the template ids read, because the minimal count depends on them.
            GetPeriodsMode(template);
            // A template without a frequency falls back to the enum default, and one without a
            // count falls back to one comparative period.
            SelectedFrequency = template.Frequency ?? default(Frequency);
            ComparativePeriodsCount = template.ComparativePeriodsCount ?? 1;
            RecalculatePeriods();
            GetPeriodsIds(template);
            MinimalComparativePeriodsCount = GetMinimalComparativePeriodsCount(template);
        }

        private void OnIsFromTemplateChangedEventEventPublished(bool isFromTemplate)
        {
            IsFromTemplateMode = isFromTemplate;
        }

        private void OnReportDateChangedEventPublished(DateTime reportDate)
        {
            _reportDate = reportDate;
            // Every report date change regenerates all periods, which also leaves adjust mode.
            RecalculatePeriods();
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            UnsubscribeFromEvents();

            if (!isConfirmed)
            {
                return;
            }
            // Ids are copied onto the periods before the service reads this view model, so the
            // data it receives includes them.
            FillPeriodsIdsIfInherited();
            _newDocumentWizardService.FillReportPeriodsViewModelData(this);
        }

        protected override IValidator GetValidator()
        {
            return new ReportPeriodsViewModelValidator();
        }

        private void RecalculatePeriods()
        {
            // If adjust mode was on, the IsAdjustMode setter triggers a nested rebuild before this
            // one continues. If it was already off, the assignment does nothing.
            IsAdjustMode = false;
            var newPeriods = _periodsService.GetPeriods(
                startIndex: 0,
                comparativePeriodsCount: ComparativePeriodsCount,
                reportDate: _reportDate,
                frequency: SelectedFrequency,
                culture: ReportFormatCulture).ToList();

            // The weak handlers let each period's DatesChanged reach this view model without the
            // period holding a strong reference to it.
            AttachHandlers(newPeriods);
            _periods.Clear();
            _periods.AddRange(newPeriods);
            UpdateArePeriodDatesValid();
            UpdatePeriodsIsEndDateEditable();
        }

        private void AttachHandlers(IEnumerable<PeriodViewModel> periods)
        {
            foreach (var viewModel in periods)
            {
                WeakEventManager<PeriodViewModel, EventArgs>.AddHandler(viewModel, nameof(PeriodViewModel.DatesChanged), OnPeriodDatesChanged);
            }
        }

        private void UpdateArePeriodDatesValid()
        {
            OnPropertyChanged(() => ArePeriodDatesValid);
            ValidateAsync(() => Periods);
        }

        private void UpdatePeriodsIsEndDateEditable()
        {
            if (IsAdjustMode)
            {
                foreach (var period in Periods)
                {
                    period.IsStartDateEditable = true;
                    period.IsEndDateEditable = true;
                }
                // Within adjust mode every date is editable except the first period's end date.
                // This requires at least one period in the list.
                Periods.First().IsEndDateEditable = false;
            }
            else
            {
                foreach (var period in Periods)
                {
                    period.IsStartDateEditable = false;
                    period.IsEndDateEditable = false;
                }
            }
        }

        private void GetPeriodsMode(IRatDocument template)
        {
            // Only an explicit AsAt mode selects as-at reporting. A missing mode or any other
            // value means period ending.
            if (template.PeriodsMode != null && template.PeriodsMode.Value == PeriodsMode.AsAt)
            {
                IsForPeriodEnding = false;
                IsAsAt = true;
            }
            else
            {
                IsForPeriodEnding = true;
                IsAsAt = false;
            }
        }

        private void GetPeriodsIds(IRatDocument template)
        {
            // Sorting by start date descending puts each role's newest period at index 0, so an
            // id's index counts how many periods back it lies. For example, with opening ids
            // sorted newest first as [a, b, c], a reference to c yields index 2.
            var periods = template.Periods.OrderByDescending(p => p.StartDate);
            _openingPeriodsIds = periods.Where(p => p.Role == PeriodRole.StartDate).Select(p => p.Id).ToList();
            _closingPeriodsIds = periods.Where(p => p.Role == PeriodRole.EndDate).Select(p => p.Id).ToList();
            _durationPeriodsIds = periods.Where(p => p.Role == PeriodRole.NotApplicable).Select(p => p.Id).ToList();
        }

        private int GetMinimalComparativePeriodsCount(IRatDocument template)
        {
            var usedPeriodsRefs = GetDocumentPeriodReferences(template);
            return GetUsedTopPeriodsCount(usedPeriodsRefs);
        }

        private int GetUsedTopPeriodsCount(IEnumerable<string> periodRefs)
        {
            // Takes the largest index over all referenced ids in any of the three role lists. Ids
            // found in no list add nothing, so no matches yield 0. For example, hits at opening
            // index 1 and duration index 3 give 3.
            var usedTopPeriodsCount = 0;

            foreach (var periodRef in periodRefs)
            {
                if (_openingPeriodsIds.Contains(periodRef))
                {
                    usedTopPeriodsCount = Math.Max(usedTopPeriodsCount, _openingPeriodsIds.IndexOf(periodRef));
                }
                if (_closingPeriodsIds.Contains(periodRef))
                {
                    usedTopPeriodsCount = Math.Max(usedTopPeriodsCount, _closingPeriodsIds.IndexOf(periodRef));
                }
                if (_durationPeriodsIds.Contains(periodRef))
                {
                    usedTopPeriodsCount = Math.Max(usedTopPeriodsCount, _durationPeriodsIds.IndexOf(periodRef));
                }
            }
            return usedTopPeriodsCount;
        }

        private static IEnumerable<string> GetDocumentPeriodReferences(IRatDocument template)
        {
            var fromTags = GetPeriodReferencesFromTags(template);
            var fromAnchors = GetPeriodReferencesFromAnchors(template);
            // Merges the period ids named directly by tags with those found in anchor
            // configuration, listing each id once.
            return fromTags.Union(fromAnchors).Distinct().ToList();
        }

        private static IEnumerable<string> GetPeriodReferencesFromTags(IRatDocument template)
        {
            return template.XbrlTags.Items.Select(tag => tag.PeriodRef).ToList();
        }

        private static IEnumerable<string> GetPeriodReferencesFromAnchors(IRatDocument template)
        {
            // Anchors without a usable id yield an empty string or null, and the whitespace filter
            // drops them.
            return template.TagAnchors.Items.Select(GetAnchorPeriodReferenceId).Where(rootItemId => !string.IsNullOrWhiteSpace(rootItemId)).ToList();
        }

        [NotNull]
        private static string GetAnchorPeriodReferenceId([NotNull] ITagAnchor anchor)
        {
            // Only anchors that support configuration and carry the Variable entry are parsed. All
            // others give the empty string.
            if (anchor.Data.SupportsConfiguration && anchor.Data.Configuration.Keys.Contains(ConfigurationVariableKey))
            {
                return GetRootItemIdFromXml(anchor.Data.Configuration[ConfigurationVariableKey]);
            }
            return string.Empty;
        }

        [CanBeNull]
        private static string GetRootItemIdFromXml([NotNull] string xml)
        {
            string rootItemId;
            var sref = new System.IO.StringReader(xml);
            var xrs = new XmlReaderSettings();
            xrs.CloseInput = true;
            using (var xr = XmlReader.Create(sref, xrs))
            {
                // Reads the rootItemID attribute of the first content element, which is null when
                // the attribute is absent. CloseInput makes disposing the reader close the string
                // reader too, and malformed XML throws from the reader.
                xr.MoveToContent();
                rootItemId = xr.GetAttribute(RootItemIdAttributeName);
            }
            return rootItemId;
        }

        private void RemoveOldComparativePeriods(int value)
        {
            // Keeps the first Count - (old - new) periods and removes the rest. For example, 4
            // periods at count 3 reduced to count 1 keep 4 - 2 = 2. Max keeps the skip count from
            // going negative.
            var removedItems = Periods.Skip(Math.Max(0, Periods.Count - (_comparativePeriodsCount - value))).ToList();
            foreach (var item in removedItems)
            {
                _periods.Remove(item);
            }

            UpdateArePeriodDatesValid();
        }

        private void AddNewComparativePeriods(int value)
        {
            // Requests the missing indexes after the current last one, anchored at that entry's
            // start date. This relies on the list holding the old count + 1 periods, since
            // ComparativePeriodsCount has not been updated yet.
            var addedPeriods = _periodsService.GetPeriods(
                startIndex: _comparativePeriodsCount + 1,
                comparativePeriodsCount: value,
                reportDate: Periods[_comparativePeriodsCount].PeriodStartDate,
                frequency: SelectedFrequency,
                culture: ReportFormatCulture).ToList();
            AttachHandlers(addedPeriods);
            _periods.AddRange(addedPeriods);
        }

        private void UnsubscribeFromEvents()
        {
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnWizardTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsFromTemplateChangedEvent>().Unsubscribe(OnIsFromTemplateChangedEventEventPublished);
            _eventAggregator.GetEvent<ReportDateChangedEvent>().Unsubscribe(OnReportDateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
        }

        private void FillPeriodsIdsIfInherited()
        {
            // Ids are inherited only in from-template mode, and only once a template has filled
            // all three role lists.
            if (IsFromTemplateMode && _openingPeriodsIds != null && _closingPeriodsIds != null && _durationPeriodsIds != null)
            {
                FillPeriodsIds();
            }
        }

        private void FillPeriodsIds()
        {
            // The limit is the number of opening ids only. Closing and duration ids are set only
            // where their lists are long enough.
            int numberOfItemsToInherit = Math.Min(ComparativePeriodsCount + 1, _openingPeriodsIds.Count);
            for (int i = 0; i < numberOfItemsToInherit; i++)
            {
                // The periods and the id lists share the newest-first order, so index i pairs a
                // generated period with the template period of the same age. Periods must hold at
                // least numberOfItemsToInherit entries.
                Periods[i].PeriodOpeningId = _openingPeriodsIds[i];
                if (i < _closingPeriodsIds.Count)
                {
                    Periods[i].PeriodClosingId = _closingPeriodsIds[i];
                }
                if (i < _durationPeriodsIds.Count)
                {
                    Periods[i].PeriodDurationId = _durationPeriodsIds[i];
                }
            }
        }
    }
}
