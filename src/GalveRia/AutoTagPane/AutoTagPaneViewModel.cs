/*
 * Backs the auto-tag pane. It keeps one observable list of report-label rows for each extension
 * section code that has auto-tagging enabled, and exposes the list of the currently selected
 * section as Rows. Event handlers rebuild the lists when the active taxonomy changes, refresh
 * standard labels when a presentation loads, and re-notify bindings when the tagging section
 * changes. Commands delete or auto-tag the selected rows, export every section's rows, or search
 * the tags pane for text. Adding or removing rows in any list marks the current document dirty.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Prism.Logging;

using GalveRia.Commands;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Tagging.Contracts;
using Tagging.Contracts.TaxonomyExtension;
using Tagging.TaxonomyExtension.CurrentlyTagging;

namespace GalveRia.AutoTagPane;

internal sealed class AutoTagPaneViewModel : Common.ViewModelInfrastructure.ViewModel, IAutoTagPaneStateService,
    IHandles<CurrentlyTaggingSectionChangedEvent>, IHandles<ActiveTaxonomyChangedEvent>,
    IHandles<TaxonomyPresentationLoadedEvent>
{
    private readonly IMessageService _messageService;
    private readonly TaxonomyViewModel _taxonomyViewModel;
    private readonly ISuggestTagsHelper _suggestTagsHelper;
    private readonly ICurrentDocumentService _currentDocumentService;
    private readonly ApplicationMenuViewModel _applicationMenuViewModel;
    private readonly Func<AutoTagRowViewModel> _autoTagRowViewModelFactory;
    private readonly IAutomaticTableTaggingHelper _automaticTableTaggingHelper;
    private readonly IAutoTagPaneExportToExcelService _autoTagPaneExportToExcelService;
    private readonly ILoggerFacade _logger;

    /// <summary>
    /// Filled only by ResetPaneState, so it stays empty until an ActiveTaxonomyChangedEvent
    /// arrives. Each list in it is subscribed to OnRowsChanged.
    /// </summary>
    public IDictionary<string, ObservableCollection<AutoTagRowViewModel>> AutoTagRowsBySectionCode { get; } =
        new Dictionary<string, ObservableCollection<AutoTagRowViewModel>>();

    /// <summary>
    /// The rows that the delete and auto-tag commands act on. The setter is public, so the whole
    /// collection can be replaced.
    /// </summary>
    public ObservableCollection<AutoTagRowViewModel> SelectedRows { get; set; } = new();

    public AutoTagPaneViewModel(
        IMessageService messageService,
        TaxonomyViewModel taxonomyViewModel,
        ISuggestTagsHelper suggestTagsHelper,
        IAddReportLabelsCommand addReportLabelsCommand,
        ICurrentDocumentService currentDocumentService,
        ApplicationMenuViewModel applicationMenuViewModel,
        CurrentlyTaggingViewModel currentlyTaggingViewModel,
        Func<AutoTagRowViewModel> autoTagRowViewModelFactory,
        IAutomaticTableTaggingHelper automaticTableTaggingHelper,
        IAutoTagPaneExportToExcelService autoTagPaneExportToExcelService,
        ILoggerFacade logger)
    {
        _messageService = messageService;
        _taxonomyViewModel = taxonomyViewModel;
        _suggestTagsHelper = suggestTagsHelper;
        _currentDocumentService = currentDocumentService;
        _applicationMenuViewModel = applicationMenuViewModel;
        _autoTagRowViewModelFactory = autoTagRowViewModelFactory;
        _automaticTableTaggingHelper = automaticTableTaggingHelper;
        _autoTagPaneExportToExcelService = autoTagPaneExportToExcelService;
        _logger = logger;
        AddReportLabelsCommand = addReportLabelsCommand;
        CurrentlyTaggingViewModel = currentlyTaggingViewModel;

        // CanDelete and CanAutoTagSelectedRows both depend only on SelectedRows being non-empty.
        DeleteCommand = new DelegateCommand(DoDelete, CanDelete);
        AutoTagSelectedRowsCommand = new DelegateCommand(DoAutoTagSelectedRows, CanAutoTagSelectedRows);
        ExportToExcelCommand = new DelegateCommand(DoExportToExcel, CanExportToExcel);
        SuggestTagsCommand = new DelegateCommand(DoSuggestTags, CanSuggestTags);
    }

    public CurrentlyTaggingViewModel CurrentlyTaggingViewModel { get; set; }
    /// <summary>
    /// Null when no section is selected or the selected section is disabled. Otherwise it relies on
    /// ResetPaneState having already added a list under the selected section code.
    /// </summary>
    public ObservableCollection<AutoTagRowViewModel> Rows => IsAutoTaggingEnabledForSelectedSection
        ? AutoTagRowsBySectionCode[CurrentlyTaggingViewModel.SelectedSectionCode!]
        : null;

    public bool IsAutoTaggingEnabledForSelectedSection
    {
        get
        {
            // A missing CurrentlyTaggingViewModel, or an empty or null section code, counts as not
            // enabled.
            if (string.IsNullOrEmpty(CurrentlyTaggingViewModel?.SelectedSectionCode))
            {
                return false;
            }

            return IsAutoTaggingEnabledForSection(_taxonomyViewModel?.CurrentTaxonomy,
                CurrentlyTaggingViewModel?.SelectedSectionCode);
        }
    }

    public ICommand AddReportLabelsCommand { get; }
    public ICommand DeleteCommand { get; }
    public ICommand AutoTagSelectedRowsCommand { get; }
    public ICommand ExportToExcelCommand { get; }
    public ICommand SuggestTagsCommand { get; }

    public AutoTagRowViewModel CreateNewRow()
    {
        return _autoTagRowViewModelFactory();
    }

    public void Handle(CurrentlyTaggingSectionChangedEvent @event)
    {
        OnPropertyChanged(nameof(IsAutoTaggingEnabledForSelectedSection));
        OnPropertyChanged(nameof(Rows));
    }

    public void Handle(ActiveTaxonomyChangedEvent @event)
    {
        ResetPaneState(@event.Taxonomy);
        OnPropertyChanged(nameof(IsAutoTaggingEnabledForSelectedSection));
    }

    public void Handle(TaxonomyPresentationLoadedEvent @event)
    {
        UpdateStandardLabels(@event.Taxonomy);
    }

    /// <summary>
    /// The comparison ignores case, so "Revenue" clashes with "REVENUE", and blank labels are never
    /// unique. Rows must be non-null here, which means the selected section must be enabled.
    /// </summary>
    public bool IsReportLabelUnique(string reportLabel)
    {
        return !string.IsNullOrWhiteSpace(reportLabel) &&
               !Rows.Any(r => r.ReportLabel.Equals(reportLabel, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// An empty or null tag id is accepted, so a row may stay untagged. Any other id must resolve
    /// to a node in the current taxonomy.
    /// </summary>
    public bool IsTagIdEmptyOrExisting(string tagId)
    {
        return string.IsNullOrEmpty(tagId) ||
               _automaticTableTaggingHelper.TryFindTaxonomyNodeByName(_taxonomyViewModel.CurrentTaxonomy, tagId)
                   .HasValue;
    }

    /// <summary>
    /// True only when the taxonomy and its extension taxonomy both exist and the code is not in the
    /// disabled set. With a null extension taxonomy the comparison becomes null == false, which is
    /// false.
    /// </summary>
    private static bool IsAutoTaggingEnabledForSection(ApplicationTaxonomy taxonomy, string sectionCode)
    {
        if (taxonomy == null)
        {
            return false;
        }

        return taxonomy.ExtensionTaxonomy?.ExtensionSectionCodesWithDisabledAutoTagging.Contains(sectionCode) == false;
    }

    #region Commands

    private void DoDelete(object parameter)
    {
        // Asks for confirmation first; answering No leaves every row in place.
        var result = _messageService.ShowYesNoWarningQuestion(Properties.Resources
            .AutoTagPaneDeleteRowsWarningMessage);

        if (result == MessageBoxResult.No)
        {
            return;
        }

        // Delete all items that are in Selected Rows collection.
        foreach (var row in SelectedRows.ToList())
        {
            // Each removal goes through Rows, the selected section's list, so it raises
            // CollectionChanged, and OnRowsChanged marks the document dirty.
            _logger.Info($"Report label {row.ReportLabel} deleted");
            Rows.Remove(row);
        }
    }

    private bool CanDelete(object parameter)
    {
        return SelectedRows.IsNotEmpty();
    }

    private void DoAutoTagSelectedRows(object parameter)
    {
        // Counts rows whose tag was set or cleared. For example, take three selected rows: one
        // already has the matched name, one gets a new name, and one has no single match. The
        // count is 2.
        var updatedRows = 0;

        foreach (var selectedRow in SelectedRows)
        {
            if (_automaticTableTaggingHelper.TryFindSingleTaxonomyNodeByLabel(
                    _taxonomyViewModel.CurrentTaxonomy, selectedRow.ReportLabel).Match(out var node))
            {
                if (selectedRow.TaxonomyNodeName != node.Name)
                {
                    updatedRows++;
                    selectedRow.TaxonomyNodeName = node.Name;
                }
            }
            else
            {
                // When no single node matches, the tag is cleared and the row is counted, even if
                // the row was already untagged.
                selectedRow.TaxonomyNodeName = string.Empty;
                updatedRows++;
            }
        }

        _messageService.ShowInformation(string.Format(
            Properties.Resources.AutoTagPaneAutoTagTableUpdatedRowsResultMessage,
            updatedRows));

        // Marks the document dirty even when no row changed. Setting a row's property does not
        // raise the list's CollectionChanged, so OnRowsChanged would not catch these edits.
        _currentDocumentService.CurrentDocument.MakeDirty();
    }

    private bool CanAutoTagSelectedRows(object parameter)
    {
        return SelectedRows.IsNotEmpty();
    }

    private void DoExportToExcel(object parameter)
    {
        // Exports the rows of every section, not only the section currently shown.
        _autoTagPaneExportToExcelService.Export(AutoTagRowsBySectionCode);
    }

    private bool CanExportToExcel(object parameter)
    {
        // The command is disabled while the window is closing, when no document is open, or when
        // every section list is empty.
        if (_applicationMenuViewModel.IsInWindowClosingProcess)
        {
            return false;
        }

        if (_currentDocumentService.CurrentDocument is null)
        {
            return false;
        }

        return AutoTagRowsBySectionCode.Any(rbc => rbc.Value.IsNotEmpty());
    }

    #endregion

    #region Implementation logic

    private void ResetPaneState(ApplicationTaxonomy newTaxonomy)
    {
        // Unsubscribes before clearing, so discarded lists no longer mark the document dirty. Any
        // existing rows are dropped, and each enabled section of the new taxonomy gets a fresh
        // empty list.
        foreach (var (_, rows) in AutoTagRowsBySectionCode)
        {
            rows.CollectionChanged -= OnRowsChanged;
        }

        AutoTagRowsBySectionCode.Clear();

        foreach (var sectionCode in GetSectionCodesEnabledForAutoTagging(newTaxonomy))
        {
            // A repeated section code reuses the list already added, but the next line still
            // subscribes that list again.
            if (!AutoTagRowsBySectionCode.TryGetValue(sectionCode, out var rows))
            {
                AutoTagRowsBySectionCode.Add(sectionCode, rows = new ObservableCollection<AutoTagRowViewModel>());
            }

            rows.CollectionChanged += OnRowsChanged;
        }

        // Only Rows is raised here; the event handler raises
        // IsAutoTaggingEnabledForSelectedSection after this call.
        OnPropertyChanged(nameof(Rows));
    }

    private void UpdateStandardLabels(ApplicationTaxonomy taxonomy)
    {
        // Becomes true as soon as any section holds a row, whether or not that row's label
        // actually changed. So loading a presentation while rows exist always marks the document
        // dirty.
        var wasDirty = false;

        foreach (var row in AutoTagRowsBySectionCode.Values.SelectMany(x => x))
        {
            wasDirty = true;

            row.UpdateStandardLabel(taxonomy);
        }

        if (wasDirty)
        {
            _currentDocumentService.CurrentDocument.MakeDirty();
        }

        OnPropertyChanged(nameof(Rows));
    }

    /// <summary>
    /// Filters against the taxonomy passed in rather than the current one, because the reset runs
    /// with the taxonomy carried by the change event.
    /// </summary>
    private IEnumerable<string> GetSectionCodesEnabledForAutoTagging(ApplicationTaxonomy taxonomy)
    {
        return CurrentlyTaggingViewModel.ExtensionSections
            .Select(s => s.GetSectionCode())
            .Where(c => IsAutoTaggingEnabledForSection(taxonomy, c));
    }

    private void OnRowsChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Any add, remove, move, replace or reset on a section list marks the current document
        // dirty.
        _currentDocumentService.CurrentDocument.MakeDirty();
    }

    private void DoSuggestTags(object parameter)
    {
        // CanSuggestTags has already required a non-blank parameter, an open document and a loaded
        // taxonomy.
        _suggestTagsHelper.FindTextInPrimaryTagsPane(parameter.ToString());
    }

    private bool CanSuggestTags(object parameter)
    {
        return _currentDocumentService.CurrentDocument is not null &&
               _taxonomyViewModel.TaxonomyLoaded &&
               !string.IsNullOrWhiteSpace(parameter?.ToString());
    }

    #endregion
}
