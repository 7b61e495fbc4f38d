/*
 * Keeps a grid of custom validation rows in step with the current document's rule collection and
 * lets the user add, edit, delete, duplicate and export those rules. Document events and
 * Initialize rebuild the rows through LoadRows, which also renews a throttled watch on the
 * selection; a single selected row then has its anchors located in the document. Add and edit open
 * a modal editor dialog resolved from the container, and every change made through a command is
 * written to the document's rule collection and marks the document dirty.
 */
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Unity;
using GalveRia.Commands;
using Common;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Data.Interfaces;
using GalveRia.Properties;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace GalveRia.CustomValidation
{
    public class CustomValidationViewModel : ViewModel, ICustomValidationViewModel, IDocumentEditorStateAware,
                Common.Events.IHandles<CurrentDocumentChangedEvent>, Common.Events.IHandles<RefreshLinksCompletedEvent>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CustomValidationViewModel));
        private readonly IUnityContainer _container;
        private readonly IMessageService _messageService;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly IDocumentTagAnchorPositionService _documentTagAnchorPositionService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ShowExportGridDialogCommand _showExportGridDialogCommand;
        private IDisposable _selectedRulesChangesSubscription;

        public event EventHandler<EventArgs> ScrollToSelection;
        public event EventHandler<EventArgs> CustomValidationsLoaded;

        private bool _enableDocumentSelection = true;

        /// <summary>
        /// Bound as the grid's multi-selection; it is the collection watched by the selection
        /// subscription, so changes to it drive document highlighting.
        /// </summary>
        public ICollection<CustomValidationRowViewModel> SelectedRules => _selectedRules;
        public ObservableCollection<CustomValidationRowViewModel> CustomValidationRows { get; } = new ObservableCollection<CustomValidationRowViewModel>();
        private readonly ObservableCollection<CustomValidationRowViewModel> _selectedRules = new ObservableCollection<CustomValidationRowViewModel>();
        /// <summary>
        /// First selected row, or null when nothing is selected; commands that use it are enabled
        /// only with exactly one row selected.
        /// </summary>
        public CustomValidationRowViewModel SelectedRow => SelectedRules.FirstOrDefault();
        /// <summary>
        /// When false, selection changes no longer select and locate anchors in the document.
        /// </summary>
        public bool EnableDocumentSelection
        {
            get { return _enableDocumentSelection; }
            set
            {
                _enableDocumentSelection = value;
                OnPropertyChanged(nameof(EnableDocumentSelection));
            }
        }

        /// <summary>
        /// Ensure throws on any null dependency, so every field set below is non-null once
        /// construction succeeds.
        /// </summary>
        public CustomValidationViewModel(IUnityContainer container,
                                   IMessageService messageService,
                                   ICustomValidationRuleFactory customValidationRuleFactory,
                                   IDocumentTagAnchorPositionService documentTagAnchorPositionService,
                                   IDocumentEditorState documentEditorState,
                                   ICurrentDocumentService currentDocumentService,
                                   ShowExportGridDialogCommand showExportGridDialogCommand)
        {
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();
            Ensure.That(documentTagAnchorPositionService, nameof(documentTagAnchorPositionService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(showExportGridDialogCommand, nameof(showExportGridDialogCommand)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();

            _container = container;
            _messageService = messageService;
            _customValidationRuleFactory = customValidationRuleFactory;
            _documentTagAnchorPositionService = documentTagAnchorPositionService; 
            _currentDocumentService = currentDocumentService; 
            _showExportGridDialogCommand = showExportGridDialogCommand;

            DocumentEditorState = documentEditorState;

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            AddCommand = new DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);
            EditCommand = new DelegateCommand(ExecuteEditCommand, CanExecuteEditCommand);
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);
            DuplicateCommand = new DelegateCommand(ExecuteDuplicateCommand, CanExecuteDuplicateCommand);
            ExportCommand = new DelegateCommand(ExecuteExportCommand, CanExecuteExportCommand);
        }

        public ICommand AddCommand { get; private set; }

        public ICommand EditCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand DuplicateCommand { get; private set; }

        public ICommand ExportCommand { get; set; }

        /// <summary>
        /// Document switches and finished link refreshes both reconcile the rows with the
        /// document's current rules.
        /// </summary>
        public void Handle(CurrentDocumentChangedEvent eventData)
        {
            LoadRows();
        }

        public void Handle(RefreshLinksCompletedEvent eventData)
        {
            LoadRows();
        }

        private bool CanExecuteAddCommand(object parameter)
        {
            return _currentDocumentService.CurrentDocument != null && DocumentEditorState.EditorMode == DocumentEditorMode.Editable;
        }

        /// <summary>
        /// A non-null parameter equal to the content-suppression resource text preselects that rule
        /// type. Any other value leaves the editor's default. Nothing reaches the document unless
        /// the dialog returns true.
        /// </summary>
        private void ExecuteAddCommand(object parameter)
        {
            Log.Info("Adding Custom Rule");

            var anchorIds = GetCurrentDocumentAnchorIds(Enumerable.Empty<string>());

            if (anchorIds == null)
            {
                return;
            }

            var rule = _customValidationRuleFactory.Create();
            rule.AnchorIds.AddRange(anchorIds);
            // Tracking starts only after the document's anchor ids are copied in, so that initial
            // fill is part of the rule's starting state.
            rule.StartChangeTracking();

            Log.Info("Show 'Add Custom Rule' Dialog'");
            var dialog = _container.Resolve<CustomValidationRuleEditorDialog>();
            dialog.Owner = Application.Current.MainWindow;
            dialog.CustomValidationRuleEditorViewModel.Rule = rule;

            if (parameter is string parameterAsString && !string.IsNullOrEmpty(parameterAsString) && parameterAsString == Data.Properties.Resources.EnumsCustomValidationRuleTypeContentSuppression)
                dialog.CustomValidationRuleEditorViewModel.SelectedRuleType = CustomValidationRuleType.ContentSuppression;

            var dialogResult = dialog.ShowDialog();

            // Closing without a result (null) and cancelling (false) both end here, so the new
            // rule is discarded.
            if (!dialogResult.HasValue || !dialogResult.Value)
            {
               return;
            }
            
            var addedRule = dialog.CustomValidationRuleEditorViewModel.Rule;
            _currentDocumentService.CurrentDocument.CustomValidationRules.Add(addedRule);  
            var row = new CustomValidationRowViewModel(addedRule, this);
            CustomValidationRows.Add(row);
            OnPropertyChanged(nameof(CustomValidationRows));

            _currentDocumentService.CurrentDocument.IsDirty = true;

            Log.Info("Rule " + addedRule.Name + " created.");
        }

        private bool CanExecuteEditCommand(object parameter)
        {
            return _currentDocumentService.CurrentDocument != null && IsSingleSelection();
        }

        /// <summary>
        /// The dialog edits a clone with a fresh id, so cancelling leaves the stored rule
        /// untouched. On OK, fields are copied back onto the original, which keeps its own id.
        /// EditId passes that original id to the editor.
        /// </summary>
        private void ExecuteEditCommand(object parameter)
        {
            Log.Info("Editting Rule");

            var anchorIds = GetCurrentDocumentAnchorIds(SelectedRow.RuleData.AnchorIds);

            if (anchorIds == null)
            {
                return;
            }

            var rule = _customValidationRuleFactory.Clone(SelectedRow.RuleData, Guid.NewGuid());
            // Replaces the cloned anchors with the union of document anchors and the rule's own.
            // The original's ids thus stay selectable even if they no longer exist in the
            // document.
            rule.AnchorIds.Clear();
            rule.AnchorIds.AddRange(anchorIds);

            Log.Info("Show 'Rule Editting' Dialog'");
            var dialog = _container.Resolve<CustomValidationRuleEditorDialog>();
            dialog.Owner = Application.Current.MainWindow;
            dialog.CustomValidationRuleEditorViewModel.EditId = SelectedRow.RuleData.Id;
            dialog.CustomValidationRuleEditorViewModel.Rule = rule;
            var dialogResult = dialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                SelectedRow.RuleData.Name = dialog.CustomValidationRuleEditorViewModel.Rule.Name;
                SelectedRow.RuleData.RuleExpression = dialog.CustomValidationRuleEditorViewModel.Rule.RuleExpression;
                SelectedRow.RuleData.InvariantExpression = dialog.CustomValidationRuleEditorViewModel.Rule.InvariantExpression;
                SelectedRow.RuleData.Type = dialog.CustomValidationRuleEditorViewModel.Rule.Type;
                SelectedRow.RuleData.AnchorIds.Clear();
                SelectedRow.RuleData.AnchorIds.AddRange(dialog.CustomValidationRuleEditorViewModel.Rule.AnchorIds);
                OnPropertyChanged(nameof(CustomValidationRows));

                _currentDocumentService.CurrentDocument.IsDirty = true;

                Log.Info("Rule " + dialog.CustomValidationRuleEditorViewModel.Rule.Name + " edited.");
            }
            else if (dialogResult.HasValue)
            {
                OnPropertyChanged(nameof(CustomValidationRows));
            }

            // Cleared after every outcome so the resolved editor view model does not keep pointing
            // at this rule.
            dialog.CustomValidationRuleEditorViewModel.EditId = null;
        }

        private bool CanExecuteDeleteCommand(object parameter)
        {
            return _currentDocumentService.CurrentDocument != null && SelectedRules.Any() && DocumentEditorState.EditorMode == DocumentEditorMode.Editable;
        }

        /// <summary>
        /// The user must answer OK to the warning. The selection is then copied to a list so the
        /// removal from the document, by rule id, and from the grid works on one fixed set.
        /// </summary>
        private void ExecuteDeleteCommand(object parameter)
        {
            if (_messageService.ShowWarningQuestion(GetRulesDeletionMessage(), Resources.CustomValidationViewModelDeleteRuleCaption, false) != MessageBoxResult.OK)
            {
                return;
            }

            var rulesToRemove = SelectedRules.ToList();
            _currentDocumentService.CurrentDocument.CustomValidationRules.RemoveRange(rulesToRemove.Select(r => r.RuleData.Id));
            CustomValidationRows.RemoveRange(rulesToRemove);
            _currentDocumentService.CurrentDocument.IsDirty = true;

            foreach (CustomValidationRowViewModel rule in rulesToRemove)
            {
                Log.Info("Rule " + rule.RuleData.Name + " deleted.");
            }
        }

        /// <summary>
        /// Delete is enabled only with at least one selection, so the multi message shows a count
        /// of two or more (for example 3 selected yields the multi text with 3); exactly one uses
        /// the rule's name.
        /// </summary>
        private string GetRulesDeletionMessage()
        {
            if (!IsSingleSelection())
                return string.Format(Resources.CustomValidationViewModelMultiDeleteMessage, SelectedRules.Count);
            else
                return string.Format(Resources.CustomValidationViewModelDeleteMessage, SelectedRow.RuleData.Name);
        }

        private bool CanExecuteDuplicateCommand(object parameter)
        {
            return _currentDocumentService.CurrentDocument != null && IsSingleSelection() && DocumentEditorState.EditorMode == DocumentEditorMode.Editable;
        }

        /// <summary>
        /// The clone gets a new id so original and copy are separate rules. GetCopyName receives
        /// every current row name, so the copy's name is chosen with all existing names in view.
        /// </summary>
        private void ExecuteDuplicateCommand(object parameter)
        {
            Log.Info("Duplicating Custom Validation Rule");

            var originalRule = SelectedRow.RuleData;
            var duplicatedRule = _customValidationRuleFactory.Clone(originalRule, Guid.NewGuid());
            duplicatedRule.Name = ItemNameHelper.GetCopyName(CustomValidationRows.Select(row => row.RuleData.Name).ToList(), duplicatedRule.Name);

            _currentDocumentService.CurrentDocument.CustomValidationRules.Add(duplicatedRule);
            var duplicatedRow = new CustomValidationRowViewModel(duplicatedRule, this);
            CustomValidationRows.Add(duplicatedRow);
            OnPropertyChanged(nameof(CustomValidationRows));

            _currentDocumentService.CurrentDocument.IsDirty = true;
        }

        private bool CanExecuteExportCommand(object parameter)
        {
            return _currentDocumentService.CurrentDocument != null && CustomValidationRows.Any();
        }

        private void ExecuteExportCommand(object parameter)
        {
            _showExportGridDialogCommand.Execute(GridViewExportSource.CustomValidation);
        }

        /// <summary>
        /// Document anchor ids come first, then any rule ids not already present. Union drops
        /// duplicates, so document {a, b} and rule {b, c} give {a, b, c}; an empty rule list gives
        /// just the document's ids.
        /// </summary>
        private IReadOnlyCollection<string> GetCurrentDocumentAnchorIds(IEnumerable<string> ruleAnchorIds)
        {
            IEnumerable<string> currentDocumentAnchorIds = _currentDocumentService.CurrentDocument.TagAnchors.Items.Select(a => a.Id);
            var union = currentDocumentAnchorIds.Union(ruleAnchorIds);
            return union.ToReadOnly();
        }

        /// <summary>
        /// The selection watch is disposed before rows change and recreated afterwards, so row
        /// changes made here do not trigger document navigation through it.
        /// </summary>
        private void LoadRows()
        {
            UnsubscribeFromSelectedRulesChanges();

            if (_currentDocumentService.CurrentDocument != null)
            {
                foreach (var rule in _currentDocumentService.CurrentDocument.CustomValidationRules.Items)
                {
                    // Matching uses Equals, not id. A rule edited in the document, with the same
                    // id and different content, finds no equal row, so a new row is added here.
                    // Its old row is then dropped below because it no longer equals the stored
                    // rule.
                    if (!CustomValidationRows.Any(ro => ro.RuleData.Equals(rule)))
                    {
                        var customValidationRowViewModel = new CustomValidationRowViewModel(rule, this);
                        CustomValidationRows.Add(customValidationRowViewModel);
                    }
                }

                // Collected into a list first because removing rows while enumerating the
                // collection's own Where query would break the enumeration.
                var rulesToDelete = CustomValidationRows.Where(IsRemovedOrUpdatedRule).ToList();
                foreach (var row in rulesToDelete)
                {
                    CustomValidationRows.Remove(row);
                }
            }
            else
            {
                CustomValidationRows.Clear();
            }

            SubscribeToSelectedRulesChanges();
            OnPropertyChanged(nameof(CustomValidationRows));
        }

        /// <summary>
        /// A row is stale when its rule id is gone from the document or the stored rule with that
        /// id is no longer equal to the row's rule.
        /// </summary>
        private bool IsRemovedOrUpdatedRule(CustomValidationRowViewModel row)
        {
            var existingRule = _currentDocumentService.CurrentDocument.CustomValidationRules.TryFind(row.RuleData.Id);
            return existingRule == null || !existingRule.Equals(row.RuleData);
        }

        private void SubscribeToSelectedRulesChanges()
        {
            // Throttle waits until the selection has been quiet for 500 ms, so a burst of changes
            // from one click or a range select yields one call. Results are delivered on the
            // synchronization context current at subscription time, so this must run where one is
            // set, such as the UI thread.
            _selectedRulesChangesSubscription = Observable.FromEventPattern<NotifyCollectionChangedEventArgs>(_selectedRules, "CollectionChanged").Throttle(TimeSpan.FromMilliseconds(500)).ObserveOn(SynchronizationContext.Current).Subscribe(e => OnSelectedRulesCollectionChanged());
        }

        private void UnsubscribeFromSelectedRulesChanges()
        {
            _selectedRulesChangesSubscription?.Dispose();
        }

        /// <summary>
        /// Only a single selected row is located; multi-selection and an empty selection leave the
        /// document view alone. The async locate call is not awaited.
        /// </summary>
        private void OnSelectedRulesCollectionChanged()
        {
            if (IsSingleSelection() && EnableDocumentSelection)
            {
                _documentTagAnchorPositionService.SelectAndLocateAsync(SelectedRow.RuleData.AnchorIds);
            }
        }

        public void Initialize()
        {
            LoadRows();
        }

        /// <summary>
        /// An unknown id leaves the selection as it is. A match replaces the whole selection with
        /// that row, which in turn triggers the throttled document locate.
        /// </summary>
        public void SelectRow(Guid ruleId)
        {
            var selectedRow = CustomValidationRows.Where(row => row.RuleData.Id == ruleId).FirstOrDefault();
            if (selectedRow != null)
            {
                SelectedRules.Clear();
                SelectedRules.Add(selectedRow);
            }
        }

        public void MoveRow(int oldIndex, int newIndex)
        {
        }

        public IDocumentEditorState DocumentEditorState { get; }

        public bool IsSingleSelection()
        {
            return SelectedRules.Count == 1;
        }

        internal void ScrollToSelectedRow()
        {
            ScrollToSelection.Raise(this, new EventArgs());
        }

        internal void RaiseCustomValidationsPaneIsLoaded()
        {
            CustomValidationsLoaded.Raise(this, new EventArgs());
        }
    }
}
