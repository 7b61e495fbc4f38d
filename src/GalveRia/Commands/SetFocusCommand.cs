/*
 * Maps a shortcut name to a SetFocusTo value and runs the matching action against the view models
 * that the constructor receives and keeps. Focus moves are asked for by raising
 * FocusChangeRequestedEvent through DomainEvents, so listeners act on the parsed value, while
 * editor actions go through the commands on _avm.Editor. Most cases close the backstage before
 * acting, and actions that need a document check CurrentDocument first. Three cases pass a full
 * licence check before doing anything, and the taxonomy reset in ReloadTaxonomy is shared by the
 * ReloadTaxonomy and ClearSearch cases.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using log4net;
using Unity;
using Common.ViewModelInfrastructure;
using Common.Extensions;
using Common.Enums;
using Common.Events;
using GalveRia.DataAdaptorConfiguration;
using Services.Interfaces;
using Data;
using GalveRia.ValidationView;
using GalveRia.TagsPaneView;

namespace GalveRia.Commands
{
    /// <summary>
    /// Turns a shortcut name into a SetFocusTo value, then moves focus, toggles an option or runs
    /// an editor command. Most cases close the backstage first.
    /// </summary>
    public class SetFocusCommand : Command
    {
        /// <summary>
        /// One static logger is shared by every instance, and Execute writes the raw parameter to
        /// it on each call.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SetFocusCommand));

        private TaxonomyViewModel _tvm = null;
        private ApplicationMenuViewModel _avm = null;
        private EditorViewModel _evm = null;
        private TagsPaneViewModel _tpvm = null;
        private ValidationViewModel _vvm = null;
        private IUnityContainer _container;
        /// <summary>
        /// Used only by the HypercubesMapping, Mapping and TestDataAdaptors cases, which return
        /// early when the check fails.
        /// </summary>
        private ILicensingService _licenseService;
        /// <summary>
        /// Used only by the SuggestTags case.
        /// </summary>
        private readonly ISuggestTagsHelper _suggestTagsHelper;

        /// <summary>
        /// Each dependency is stored as given, with no null checks, so a null one shows up only
        /// when a case that uses it runs.
        /// </summary>
        public SetFocusCommand(TaxonomyViewModel tvm, ApplicationMenuViewModel avm, EditorViewModel evm, TagsPaneViewModel tpvm, ValidationViewModel vvm, IUnityContainer container, ILicensingService licenseService, ISuggestTagsHelper suggestTagsHelper)
        {
            _container = container;
            _avm = avm;
            _tvm = tvm;
            _evm = evm;
            _tpvm = tpvm;
            _vvm = vvm;
            _licenseService = licenseService;
            _suggestTagsHelper = suggestTagsHelper;
        }

        public override bool CanExecute(object parameter)
        {
            // Always enabled; whether an action has any effect is decided inside Execute by
            // document, taxonomy and licence state.
            return true;
        }

        public override void Execute(object parameter)
        {

            // Logged before parsing, so the text of a name that fails to parse is still in the
            // log.
            _log.InfoFormat("Set focus to {0}", parameter);
            // Case-insensitive parse. A name that is not in the enum throws, and a null parameter
            // throws when ToString is called.
            SetFocusTo setFocusToEnum = (SetFocusTo)Enum.Parse(typeof(SetFocusTo), parameter.ToString(), true);

            switch (setFocusToEnum)
            {
                case SetFocusTo.Report:
                    // The backstage is closed before the event is raised, so listeners see it
                    // already closed.
                    _avm.IsBackstageOpen = false;

                    //ReportTab set focus to RichTextBox.
                    DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(setFocusToEnum));
                    if (_avm.CurrentDocument != null)
                    {
                        // The cursor request needs a document, but the focus event above is raised
                        // whether or not one is open.
                        _evm.ForceCursorToReportRaiseEvent();
                    }
                    break;

                case SetFocusTo.Validation:
                case SetFocusTo.AutoTag:
                case SetFocusTo.CustomValidations:
                case SetFocusTo.MessagesPane:
                case SetFocusTo.TaxonomyPrimaryTagsViewer:
                case SetFocusTo.HypercubesTab:
                case SetFocusTo.TagsTab:
                case SetFocusTo.Tag:
                case SetFocusTo.HypercubesSearchTerm:
                case SetFocusTo.ValidationsSearchTerm:
                case SetFocusTo.HypercubesSearch:
                    // All these cases share one action: close the backstage and raise the event
                    // with the parsed value, so each listener decides for itself what to focus.
                    _avm.IsBackstageOpen = false;

                    DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(setFocusToEnum));
                    break;

                case SetFocusTo.HypercubesMapping:
                    // Returns before the backstage is closed, so the screen stays as it was when
                    // no mapping licence is found.
                    if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
                    {
                        return;
                    }
                    _avm.IsBackstageOpen = false;

                    // The mapping panel is made visible before the focus event is raised.
                    if (_avm.MappingPanelHidden)
                    {
                        _avm.MappingPanelHidden = false;
                    }

                    DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(setFocusToEnum));
                    break;

                case SetFocusTo.ReportsDataAdvance:
                case SetFocusTo.ReportsDataRevert:
                    _avm.IsBackstageOpen = false;

                    // Both workflow cases raise focus only once a taxonomy is loaded; otherwise
                    // they only close the backstage.
                    if (_tvm.TaxonomyLoaded)
                    {
                        DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(setFocusToEnum));
                    }
                    break;              
                case SetFocusTo.HelpBackstage:
                    // Help is the only page turned on; New and Recent are both turned off before
                    // the backstage opens.
                    _avm.ShowNewBackstage = false;
                    _avm.ShowRecentBackstage = false;
                    _avm.ShowHelpBackstage = true;
                    _avm.IsBackstageOpen = true;
                    break;

                case SetFocusTo.NewBackstage:
                    // Unlike HelpBackstage, this case leaves ShowRecentBackstage as it was.
                    _avm.ShowHelpBackstage = false;
                    _avm.ShowNewBackstage = true;
                    _avm.IsBackstageOpen = true;
                    break;                

                case SetFocusTo.ApplyBullet:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        // With no document only the backstage closes; with one, bullets are
                        // toggled on the current selection by the editor command.
                        _avm.Editor.Commands.ToggleBulletsCommand.Execute(null);
                    }
                    break;

                case SetFocusTo.FontSize:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        // Font size focus goes through the menu view model rather than a focus
                        // event.
                        _avm.SetFocusToFontSize();
                    }
                    break;

                case SetFocusTo.Indent:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        // Indent and UnIndent differ only in which paragraph indent command they
                        // run.
                        _avm.Editor.Commands.IncrementParagraphLeftIndentCommand.Execute(null);
                    }
                    break;

                case SetFocusTo.UnIndent:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        _avm.Editor.Commands.DecrementParagraphLeftIndentCommand.Execute(null);
                    }
                    break;
                case SetFocusTo.ToggleReverseSignage:
                    _avm.IsBackstageOpen = false;

                    // Runs at Send priority so the toggle happens at once on the dispatcher,
                    // before other queued work.
                    Dispatcher.Invoke(() =>
                    {
                        // Flips the reverse-sign setting only when tags are selected and that
                        // setting can apply to them.
                        if (_avm.TagsSelected && _avm.ContextualSelectedTagCanUseReverseSignageConvention)
                        {
                            if (!_avm.ContextualSelectTagUseReverseSignageConvention)
                            {
                                _avm.ContextualSelectTagUseReverseSignageConvention = true;
                            }
                            else
                            {
                                _avm.ContextualSelectTagUseReverseSignageConvention = false;
                            }
                        }
                    }, DispatcherPriority.Send);
                    break;

                case SetFocusTo.SelectTable:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        // The table cases differ only in which editor command they run, each
                        // through SafelyExecute and only when a document is open.
                        _avm.Editor.Commands.SelectTableCommand.SafelyExecute();
                    }
                    break;

                case SetFocusTo.SelectTableCell:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        _avm.Editor.Commands.SelectTableCellCommand.SafelyExecute();
                    }
                    break;

                case SetFocusTo.SelectTableColumn:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        _avm.Editor.Commands.SelectTableColumnCommand.SafelyExecute();
                    }
                    break;

                case SetFocusTo.SelectTableRow:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        _avm.Editor.Commands.SelectTableRowCommand.SafelyExecute();
                    }
                    break;

                case SetFocusTo.InsertRowAbove:
                    _avm.IsBackstageOpen = false;

                    if (_avm.CurrentDocument != null)
                    {
                        _avm.Editor.Commands.InsertTableRowAboveCommand.SafelyExecute();
                    }
                    break;

                case SetFocusTo.DeleteRow:
                    _avm.IsBackstageOpen = false;

                    // Unlike the table cases above, this runs the menu's own delete command with
                    // no check for an open document.
                    _avm.DeleteTableRowsCommand.SafelyExecute();
                    break;

                // Resets the search and collapses the taxonomy view.
                case SetFocusTo.ReloadTaxonomy:
                    ReloadTaxonomy();
                    break;

                case SetFocusTo.RefreshValidations:
                    _avm.IsBackstageOpen = false;

                    // The validations tab is focused before the refresh command runs.
                    DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(SetFocusTo.Validation));
                    _vvm.RefreshValidationsExternalCommand.Execute(null);
                    break;

                case SetFocusTo.SuggestTags:
                    if (_avm.CurrentDocument != null && _tvm.TaxonomyLoaded)
                    {
                        // The selected text of the current segment's new content is handed to the
                        // helper to look up in the primary tags pane; the backstage is left as it
                        // is.
                        var activeContent = _avm.CurrentDocument.CurrentSegment.NewContent;
                        var text = activeContent.GetText(activeContent.Selection);
                        _suggestTagsHelper.FindTextInPrimaryTagsPane(text);
                    }
                    break;

                case SetFocusTo.SpellCheck:
                    // Spell checking is toggled without closing the backstage and without checking
                    // for a document, so it depends on _avm.Editor being set.
                    _avm.Editor.Commands.ToggleSpellCheckingCommand.Execute(null);
                    break;
                // Clears any search text; with no search text to clear, it reloads the taxonomy
                // view instead.
                case SetFocusTo.ClearSearch:
                    if (!string.IsNullOrEmpty(_tvm.SearchText))
                    {
                        // The view model's text is cleared first, then the viewer is updated and
                        // cleared at Send priority; the break inside this block keeps the case
                        // from going on to ReloadTaxonomy.
                        _tvm.SearchText = String.Empty;

                        Dispatcher.Invoke(() =>
                        {
                            _tvm.SetSearchTextInTaxonomyViewer();
                            _tvm.ClearCommand.Execute(null);
                        }, DispatcherPriority.Send);
                        break;
                    }
                    // Reached only when SearchText was already empty.
                    ReloadTaxonomy();
                    break;

                case SetFocusTo.OpenValueEditor:
                    // Enters shortcut edit mode only when the current segment has some text
                    // selected.
                    if (_avm.CurrentDocument != null && _avm.CurrentDocument.CurrentSegment.NewContent.Selection.Length != 0)
                    {
                        _avm.IsValueEditorControlInShortcutEditMode = true;
                        DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(SetFocusTo.ValueEditor));
                    }
                    break;
                case SetFocusTo.TogglePeriodCategories:
                    // Finds the selected period category and moves the selection to the next one,
                    // going back to the first after the last. With 3 categories and index 2
                    // selected, index 0 becomes selected. With none selected, index is -1 and
                    // ElementAt fails.
                    PeriodCategory selectedPeriodCategory = new PeriodCategory();
                    // When more than one category is selected, the id and flag of the last one in
                    // the list are the ones copied.
                    foreach (var periodCategory in _avm.PeriodCategories.Where(c => c.IsSelected))
                    {
                        selectedPeriodCategory.CategoryId = periodCategory.CategoryId;
                        selectedPeriodCategory.IsSelected = periodCategory.IsSelected;
                    }

                    // The position comes from IndexOf on a newly built object holding the copied
                    // id and flag, so the result depends on how PeriodCategory compares for
                    // equality.
                    var index = _avm.PeriodCategories.IndexOf(selectedPeriodCategory);
                    _avm.PeriodCategories.ElementAt(index).IsSelected = false;
                    // With 3 categories and index 2, Count equals index + 1, so the first one is
                    // selected; with index 0, index 1 is selected next.
                    if (_avm.PeriodCategories.Count == (index + 1))
                    {
                        _avm.PeriodCategories.ElementAt(0).IsSelected = true;
                    }
                    else
                    {
                        _avm.PeriodCategories.ElementAt(index + 1).IsSelected = true;
                    }
                    break;
                case SetFocusTo.Mapping:
                    // Same full licence gate as HypercubesMapping: on failure the method returns
                    // with the backstage unchanged and no event raised.
                    if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
                    {
                        return;
                    }
                    _avm.IsBackstageOpen = false;

                    DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(setFocusToEnum));
                    break;
                case SetFocusTo.TestDataAdaptors:
                    {
                        if (!_licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full))
                        {
                            return;
                        }
                        _avm.IsBackstageOpen = false;

                        // Mapping licence required. The validations tab gets focus before the
                        // adapters are tested.
                        DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(SetFocusTo.Validation));

                        // Resolved from the container on every run; the test command runs only
                        // when a configuration view model exists and its CanExecute allows it.
                        var dataAdaptorViewModel = _container.Resolve<DataAdaptorViewModel>();

                        if (dataAdaptorViewModel.ConfigurationViewModel != null && dataAdaptorViewModel.TestAdaptorsCommand.CanExecute(null))
                        {
                            dataAdaptorViewModel.TestAdaptorsCommand.Execute(null);
                        }
                        break;
                    }
                case SetFocusTo.NewComment:
                    {
                        // With no document the method returns at once, leaving the backstage and
                        // panes as they are.
                        if (_avm.CurrentDocument == null) { return; }

                        // Moves to the report pane before inserting a comment, so the comment goes
                        // into the report.
                        if (_avm.ActivePane != PaneType.Report)
                        {
                            // The switch to the report pane is requested only when another pane is
                            // active.
                            _avm.SetFocusCommand.Execute("Report");
                        }

                        // The comment is inserted only when the editor command allows it;
                        // otherwise nothing more happens, though the pane may already have
                        // changed.
                        if (_avm.Editor.Commands.InsertCommentCommand.CanExecute(null))
                        {
                            _avm.Editor.Commands.InsertCommentCommand.Execute(null);
                        }
                    }

                    break;
                case SetFocusTo.ShowAllFieldCodes:
                    {
                        if (_avm.CurrentDocument == null) { return; }

                        // Flips the field code display on each run; with no document the method
                        // returns before this.
                        if (_avm.ShouldShowAllFieldCodes)
                        {
                            _avm.ShouldShowAllFieldCodes = false;
                        }
                        else
                        {
                            _avm.ShouldShowAllFieldCodes = true;
                        }
                    }
                    break;
                case SetFocusTo.ShowHyperlinkDialog:
                    if (_avm.CurrentDocument != null)
                    {
                        // The hyperlink dialog opens only with a document, and the backstage is
                        // not closed first.
                        _avm.Editor.Commands.ShowInsertHyperlinkDialogCommand.Execute(null);
                    }
                    break;
                // Names that parse but have no case here, such as ValueEditor or
                // ReloadTaxonomyWhenNotSelected, do nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Does nothing beyond closing the backstage when no taxonomy is loaded.
        /// </summary>
        private void ReloadTaxonomy()
        {
            _avm.IsBackstageOpen = false;

            if (_tvm.TaxonomyLoaded)
            {
                // The event carries ReloadTaxonomyWhenNotSelected, not the ReloadTaxonomy value
                // that can lead here.
                DomainEvents.Raise<FocusChangeRequestedEvent>(new FocusChangeRequestedEvent(SetFocusTo.ReloadTaxonomyWhenNotSelected));
                // Cleared on the view model before the dispatcher step, so that step runs with an
                // empty SearchText.
                this._tvm.SearchText = string.Empty;

                // Search text and clear are applied at Send priority before the view collapses, so
                // the collapse works on the cleared tree.
                Dispatcher.Invoke(() =>
                {
                    this._tvm.SetSearchTextInTaxonomyViewer();
                    this._tvm.ClearCommand.Execute(null);
                }, DispatcherPriority.Send);

                // Collapse and the search function event come last, after the clear has run on the
                // dispatcher.
                _tvm.CollapseTaxonomyView();
                _tvm.RaiseSearchFunctionEvent();
            }
        }

    }
}
