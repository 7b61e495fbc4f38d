/*
 * Backs a pane that shows typed dimensions grouped by taxonomy, together with the typed domain
 * items stored in the current document, and lets the user add, edit, delete, copy labels and
 * import items through an Excel template. Selecting a tree node copies its item into
 * PropertiesViewItems, which acts as the add/edit form. Saving writes a clone of that form item
 * back into the document's TypedDomainItems. The tree is then rebuilt by
 * LoadReferencedTaxonomyHierarchicalStructure, which is queued on the dispatcher. The
 * InAddMode/InEditMode pair, EditUniqueId and the _isBusyUpdatingCollection flag are shared
 * between the commands, the form and the rebuild. Requests raised by the taxonomy view first set
 * SelectedItem and then run the same commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Data.Interfaces;
using EnsureThat;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Unity;
using Unity.Resolution;
using GalveRia.Interfaces;
using GalveRia.Properties;
using GalveRia.ViewModelInfrastructure;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Contracts.Taxonomy;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;

namespace GalveRia.CustomSecondaryTags
{
    /// <summary>
    /// IDataErrorInfo lets the form binding validate DisplayName through the indexer at the bottom,
    /// and all three domain events lead to a tree rebuild.
    /// </summary>
    public class CustomSecondaryTagsViewModel :
        ViewModel,
        IDataErrorInfo,
        IHandles<CurrentDocumentChangedEvent>,
        IHandles<RefreshLinksCompletedEvent>,
        IHandles<ActiveTaxonomyChangedEvent>
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CustomSecondaryTagsViewModel));

        /// <summary>
        /// These static commands are rebound in InitializeCommands every time an instance is
        /// constructed, so they point at the commands of the most recently constructed view model.
        /// </summary>
        public static readonly LateBindCommand Add = new LateBindCommand();
        public static readonly LateBindCommand Delete = new LateBindCommand();
        public static readonly LateBindCommand Edit = new LateBindCommand();
        public static readonly LateBindCommand CopyLabel = new LateBindCommand();
        public static readonly LateBindCommand CreateImportTemplate = new LateBindCommand();
        public static readonly LateBindCommand ImportFromTemplate = new LateBindCommand();
        /// <summary>
        /// Used to resolve TypedDomainItemViewModel and TypedTaxonomyViewModel with named
        /// constructor-parameter overrides.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ITaxonomyViewModel _taxonomyViewModel;
        private readonly IMessageService _messageService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IPathSelectionService _pathSelectionService;
        private readonly IDocumentEditorState _documentEditorState;
        /// <summary>
        /// Holds one view model for every loaded taxonomy, including those merged into a group,
        /// whereas Taxonomies holds only one entry per group name.
        /// </summary>
        private List<TypedTaxonomyViewModel> _allTaxonomies;
        /// <summary>
        /// The command handlers set the two mode flags as a pair: one true and the other false
        /// while a form is open, and both false when idle.
        /// </summary>
        private bool _inEditMode;
        private bool _inAddMode;
        /// <summary>
        /// Holds either a TypedDimensionViewModel or a TypedDomainItemViewModel from the tree, and
        /// which one it is decides what the form and the template commands do.
        /// </summary>
        private object _selectedItem;
        /// <summary>
        /// True while the tree is being rebuilt, so selection changes caused by the rebuild do not
        /// reset the form.
        /// </summary>
        private bool _isBusyUpdatingCollection;
        private readonly ITypedDomainItemViewModelFactory _typedDomainItemViewModelFactory;
        private readonly ITypedDomainItemFactory _typedDomainItemFactory;

        /// <summary>
        /// Raised after the form is loaded from a selection or opened for adding.
        /// </summary>
        public event EventHandler<EventArgs> ExpandSelectedItem;

        public event EventHandler<EventArgs> ExpandTaxonomyHierarchy;

        /// <summary>
        /// Raised after a taxonomy finishes loading and the tree has been queued for rebuild.
        /// </summary>
        public event EventHandler<EventArgs> SetIsCollapsedToFalse;

        /// <summary>
        /// Raised only when an edit changes an item's display name, and it carries the old name so
        /// listeners can find the stale references.
        /// </summary>
        public event EventHandler<TypedDomainEventArgs> TypedDomainItemChanged;

        public CustomSecondaryTagsViewModel(IUnityContainer container,
            ITaxonomyService taxonomyService,
            ITaxonomyViewModel taxonomyViewModel,
            IMessageService messageService,
            ICurrentDocumentService currentDocumentService,
            IPathSelectionService pathSelectionService,
            IDocumentEditorState documentEditorState,
            ITypedDomainItemViewModelFactory typedDomainItemViewModelFactory,
            ITypedDomainItemFactory typedDomainItemFactory)
        {
            // Each dependency is checked before anything is stored, so a null dependency stops
            // construction before any handler is attached.
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
            Ensure.That(taxonomyViewModel, "taxonomyViewModel").IsNotNull();
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
            Ensure.That(documentEditorState, "documentEditorState").IsNotNull();
            Ensure.That(typedDomainItemViewModelFactory, "typedDomainItemViewModelFactory").IsNotNull();
            Ensure.That(typedDomainItemFactory, "typedDomainItemFactory").IsNotNull();

            _container = container;
            _taxonomyService = taxonomyService;
            _taxonomyViewModel = taxonomyViewModel;
            _messageService = messageService;
            _currentDocumentService = currentDocumentService;
            _pathSelectionService = pathSelectionService;
            _documentEditorState = documentEditorState;
            _typedDomainItemViewModelFactory = typedDomainItemViewModelFactory;
            _typedDomainItemFactory = typedDomainItemFactory;

            // The collections must exist before the handlers attach, because a taxonomy load
            // ending triggers a rebuild that writes into them.
            InitializeMembers();
            InitializeCommands();
            AttachHandlers();
        }

        private void InitializeMembers()
        {
            Taxonomies = new ObservableCollection<TypedTaxonomyViewModel>();
            AllTaxonomies = new List<TypedTaxonomyViewModel>();
            PropertiesViewItems = new ObservableCollection<TypedDomainItemViewModel>();
        }

        private void InitializeCommands()
        {
            ExpandAllCommand = new DelegateCommand(ExecuteExpandAllCommand, CanExecuteExpandAllCommand);
            AddCommand = new DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);
            EditCommand = new DelegateCommand(ExecuteEditCommand, CanExecuteEditCommand);
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);
            SaveCommand = new DelegateCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand, CanExecuteCancelCommand);
            CopyLabelCommand = new DelegateCommand(ExecuteCopyLabelCommand, CanExecuteCopyLabelCommand);
            CustomSecTagsImportTemplateCommand = new DelegateCommand(
               ExecuteCustomSecTagsImportTemplateCommand, CanExecuteCustomSecTagsImportTemplateCommand);
            CustomSecTagsImportFromTemplateCommand = new DelegateCommand(
               ExecuteCustomSecTagsImportFromTemplateCommand, CanExecuteCustomSecTagsImportFromTemplateCommand);

            Add.BoundCommand = AddCommand;
            Edit.BoundCommand = EditCommand;
            Delete.BoundCommand = DeleteCommand;
            CopyLabel.BoundCommand = CopyLabelCommand;
            CreateImportTemplate.BoundCommand = CustomSecTagsImportTemplateCommand;
            ImportFromTemplate.BoundCommand = CustomSecTagsImportFromTemplateCommand;
        }

        private void AttachHandlers()
        {
            // Routes add, edit and delete requests made in the taxonomy view, and the end of
            // taxonomy loading, into this pane.
            _taxonomyViewModel.AddTypedDomain += TaxonomyViewModelAddTypedDomain;
            _taxonomyViewModel.EditTypedDomain += TaxonomyViewModelEditTypedDomain;
            _taxonomyViewModel.DeleteTypedDomain += TaxonomyViewModelDeleteTypedDomain;
            _taxonomyService.EndLoadingTaxonomy += _taxonomyService_EndLoadingTaxonomy;
        }

        public ICommand ExpandAllCommand { get; private set; }

        public ICommand AddCommand { get; set; }

        public ICommand EditCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand CopyLabelCommand { get; set; }

        public ICommand CustomSecTagsImportTemplateCommand { get; set; }

        public ICommand CustomSecTagsImportFromTemplateCommand { get; set; }

        /// <summary>
        /// Only dimension nodes have a label to copy; domain items disable the command.
        /// </summary>
        public bool CanExecuteCopyLabelCommand(object parameter)
        {
            return parameter is TypedDimensionViewModel;
        }

        /// <summary>
        /// A parameter that is not a dimension results in an empty string on the clipboard, and
        /// clipboard failures are logged and shown to the user instead of propagating.
        /// </summary>
        public void ExecuteCopyLabelCommand(object parameter)
        {
            string copiedString = string.Empty;

            var dimension = parameter as TypedDimensionViewModel;
            if (dimension != null)
            {
                copiedString = dimension.DisplayLabel;
            }

            try
            {
                Clipboard.SetText(copiedString);
            }
            catch (Exception ex)
            {
                Log.Error($"An exception during setting the text to the clipboard: {ex}");
                _messageService.ShowError(Resources.TagsPaneViewModelExecuteCopyPrimaryAndSecondaryTagsCommandLockedClipboardException);
            }
        }

        public bool CanExecuteExpandAllCommand(object parameter)
        {
            // Expanding needs an open document, since without one the tree is cleared.
            return _currentDocumentService.CurrentDocument != null;
        }

        public void ExecuteExpandAllCommand(object parameter)
        {
            ExpandTaxonomyHierarchy.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Adding needs a dimension node as the parameter, an open document, and the editor in
        /// Editable mode.
        /// </summary>
        public bool CanExecuteAddCommand(object parameter)
        {
            return
                parameter is TypedDimensionViewModel &&
                _currentDocumentService.CurrentDocument != null &&
                _documentEditorState.EditorMode == DocumentEditorMode.Editable;
        }

        /// <summary>
        /// Opens the form in add mode with a new item built from the dimension's template.
        /// </summary>
        public void ExecuteAddCommand(object parameter)
        {
            InEditMode = false;
            InAddMode = true;

            // set concept member with dimension and member ids
            var dimension = (TypedDimensionViewModel)parameter;

            // The clone gets a fresh Guid so the new item does not share its identity with the
            // template or with earlier additions.
            var clonedDomainItemTemplate = _typedDomainItemFactory.Clone(dimension.DomainItemTemplate, Guid.NewGuid());
            var newPropertiesViewModel = _typedDomainItemViewModelFactory.Create(clonedDomainItemTemplate, this);

            PropertiesViewItems.Clear();
            PropertiesViewItems.Add(newPropertiesViewModel);
            // Change tracking starts only once the item is in the form, so the clone's initial
            // values count as the baseline.
            newPropertiesViewModel.StartChangeTracking();

            // Blanking DisplayName goes through the setter into the new form item and raises
            // PropertyChanged, which re-runs the indexer validation.
            ClearAddEditForm();

            ExpandSelectedItem.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Editing needs a domain item node, an open document, and the editor in Editable mode.
        /// </summary>
        public bool CanExecuteEditCommand(object parameter)
        {
            return
                parameter is TypedDomainItemViewModel &&
                _currentDocumentService.CurrentDocument != null &&
                _documentEditorState.EditorMode == DocumentEditorMode.Editable;
        }

        /// <summary>
        /// Only the mode changes here, because the form already holds a copy of the item, made when
        /// it was selected in UpdateAddEditFormValues.
        /// </summary>
        public void ExecuteEditCommand(object parameter)
        {
            InEditMode = true;
            InAddMode = false;
        }

        public bool CanExecuteDeleteCommand(object parameter)
        {
            return
                parameter is TypedDomainItemViewModel &&
                _currentDocumentService.CurrentDocument != null &&
                _documentEditorState.EditorMode == DocumentEditorMode.Editable;
        }

        /// <summary>
        /// Refuses to delete items still referenced by tags (or by Z-axis tables in DPM documents),
        /// asks for confirmation, then removes the item from the document and queues a rebuild that
        /// drops its view model.
        /// </summary>
        public void ExecuteDeleteCommand(object parameter)
        {
            if (CheckTypedDomainItemInUse((TypedDomainItemViewModel)parameter))
            {
                _messageService.ShowWarning(Resources.CustomSecondaryTagDeleteMessage, Resources.CustomSecondaryTagInUseDeleteCaption);
                return;
            }

            var viewModel = (TypedDomainItemViewModel)parameter;
            // Looks up the stored item by id so the prompt shows its stored name and Remove is
            // given the document's own object.
            ITypedDomainItem itemToRemove = _currentDocumentService.CurrentDocument.TypedDomainItems.Find(viewModel.TypedDomainItem.Id);

            // Any answer other than OK leaves the document untouched.
            if (_messageService.ShowWarningQuestion(
                    string.Format(Resources.CustomSecondaryTagsDeletePromptMessage, itemToRemove.DisplayName),
                    Resources.CustomSecondaryTagDeleteMessageAreyouSure, false) != MessageBoxResult.OK)
            {
                return;
            }

            _currentDocumentService.CurrentDocument.TypedDomainItems.Remove(itemToRemove);
            _currentDocumentService.CurrentDocument.IsDirty = true;

            // clearExisting stays false, so existing view models are kept and only reconciled
            // against the document.
            LoadReferencedTaxonomyHierarchicalStructure();
        }

        /// <summary>
        /// One entry per taxonomy group name; later taxonomies of the same group are merged into
        /// the first entry.
        /// </summary>
        public ObservableCollection<TypedTaxonomyViewModel> Taxonomies { get; private set; }

        public ObservableCollection<TypedDomainItemViewModel> PropertiesViewItems { get; private set; }

        /// <summary>
        /// Searched by OnAddTypedDomain through GroupContainsTaxonomy.
        /// </summary>
        public List<TypedTaxonomyViewModel> AllTaxonomies
        {
            get
            {
                return _allTaxonomies;
            }
            set
            {
                if (Equals(value, _allTaxonomies)) return;
                _allTaxonomies = value;
                OnPropertyChanged("AllTaxonomies");
            }
        }

        /// <summary>
        /// Changing the mode also notifies the two derived enable flags, which are computed from
        /// both modes.
        /// </summary>
        public bool InEditMode
        {
            get
            {
                return _inEditMode;
            }
            set
            {
                if (value.Equals(_inEditMode)) return;
                _inEditMode = value;
                OnPropertyChanged("InEditMode");
                OnPropertyChanged(() => IsSelectionGridEnabled);
                OnPropertyChanged(() => IsFormEnabled);
            }
        }

        public bool InAddMode
        {
            get
            {
                return _inAddMode;
            }
            set
            {
                if (value.Equals(_inAddMode)) return;
                _inAddMode = value;
                OnPropertyChanged("InAddMode");
                OnPropertyChanged(() => IsSelectionGridEnabled);
                OnPropertyChanged(() => IsFormEnabled);
            }
        }

        /// <summary>
        /// Proxies the first form item's name and returns empty when the form is empty; a set on an
        /// empty form only raises the notification.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (PropertiesViewItems.Any())
                {
                    return PropertiesViewItems[0].DisplayName;
                }
                return string.Empty;
            }
            set
            {
                if (PropertiesViewItems.Any())
                {
                    PropertiesViewItems[0].DisplayName = value;
                }
                // This notification makes the binding query the IDataErrorInfo indexer, which
                // updates DisplayNameIsValid.
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// IsSelectionGridEnabled and IsFormEnabled are exact complements, so the tree is locked
        /// whenever a form is open.
        /// </summary>
        public bool IsSelectionGridEnabled
        {
            get
            {
                return !InEditMode && !InAddMode;
            }
        }

        public bool IsFormEnabled
        {
            get
            {
                return InEditMode || InAddMode;
            }
        }

        /// <summary>
        /// Every change of selection rebuilds the form; selecting a dimension or anything other
        /// than a domain item leaves the form empty.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (Equals(value, _selectedItem)) return;
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                UpdateAddEditFormValues();
            }
        }

        /// <summary>
        /// Stays Guid.Empty unless a domain item is selected; it names the document item an edit
        /// replaces and the member view model the rebuild swaps.
        /// </summary>
        internal Guid EditUniqueId { get; set; }

        /// <summary>
        /// Written as a side effect of the indexer and read by FormIsValid.
        /// </summary>
        internal bool DisplayNameIsValid { get; set; }

        internal bool FormIsValid
        {
            get
            {
                // & binds tighter than &&, so the first item is read only after Any() succeeds.
                return PropertiesViewItems.Any() &&
                       DisplayNameIsValid & PropertiesViewItems[0].IsValid;
            }
        }

        private bool CanExecuteSaveCommand(object parameter)
        {
            // Saving is enabled only while a form is open and both the name and the item validate.
            return (InEditMode || InAddMode) && FormIsValid;
        }

        /// <summary>
        /// Add stores a clone of the form item; edit replaces the stored item with a clone that
        /// keeps EditUniqueId, so references by id stay intact.
        /// </summary>
        private void ExecuteSaveCommand(object parameter)
        {

            if (InAddMode)
            {
                // Cloning keeps the form's view model and the document's stored item as separate
                // objects.
                var addItem = _typedDomainItemFactory.Clone(PropertiesViewItems[0].TypedDomainItem);
                _currentDocumentService.CurrentDocument.TypedDomainItems.Add(addItem);
                _currentDocumentService.CurrentDocument.IsDirty = true;
                LoadReferencedTaxonomyHierarchicalStructure();
            }

            if (InEditMode)
            {
                var editItem = _typedDomainItemFactory.Clone(PropertiesViewItems[0].TypedDomainItem, EditUniqueId);
                // The old item is kept in a local so its name can be compared after the
                // replacement.
                var itemToRemove = _currentDocumentService.CurrentDocument.TypedDomainItems.Find(EditUniqueId);
                _currentDocumentService.CurrentDocument.TypedDomainItems.Remove(itemToRemove);
                _currentDocumentService.CurrentDocument.TypedDomainItems.Add(editItem);
                _currentDocumentService.CurrentDocument.IsDirty = true;

                // Asks the tags to update so they pick up the edited values.
                DomainEvents.Raise(new UpdateTagsRequestedEvent());

                // The rebuild runs later on the dispatcher, while EditUniqueId still holds the
                // edited id, so the stale member view model for that id is swapped for one built
                // from editItem.
                LoadReferencedTaxonomyHierarchicalStructure();

                // For example, renaming "North" to "North East" raises the event with
                // OldDisplayName "North"; an unchanged name raises nothing.
                if (editItem.DisplayName != itemToRemove.DisplayName)
                {
                    var args = new TypedDomainEventArgs
                    {
                        TypedDimensionId = editItem.DimensionId,
                        TypedDomainId = editItem.Id,
                        TaxonomyId = editItem.TaxonomyId,
                        OldDisplayName = itemToRemove.DisplayName
                    };

                    TypedDomainItemChanged.Raise(this, args);
                }
            }

            // Clearing both modes unlocks the tree; the form keeps showing the saved values.
            InEditMode = false;
            InAddMode = false;
        }

        private bool CanExecuteCancelCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Discards edits by rebuilding the form from the current selection; this works because the
        /// form held a clone, not the stored item.
        /// </summary>
        private void ExecuteCancelCommand(object parameter)
        {
            InEditMode = false;
            InAddMode = false;
            UpdateAddEditFormValues();
        }

        /// <summary>
        /// The template commands work on SelectedItem rather than the command parameter, so a
        /// dimension must be selected in the tree.
        /// </summary>
        public bool CanExecuteCustomSecTagsImportTemplateCommand(object parameter)
        {
            return SelectedItem is TypedDimensionViewModel &&
                _currentDocumentService.CurrentDocument != null;
        }

        /// <summary>
        /// An empty path means the save dialog was cancelled. Otherwise a header row is written for
        /// the dimension and the file is saved.
        /// </summary>
        public void ExecuteCustomSecTagsImportTemplateCommand(object parameter)
        {
            var dimension = SelectedItem as TypedDimensionViewModel;

            string fileToSave = GetPathToSaveFromSaveDialog();
            if (string.IsNullOrEmpty(fileToSave))
            {
                return;
            }

            XlsFile file = CreateFile(fileToSave);
            CreateColumns(file, dimension);
            SaveFile(file, fileToSave);
        }

        public bool CanExecuteCustomSecTagsImportFromTemplateCommand(object parameter)
        {
            return SelectedItem is TypedDimensionViewModel &&
                _currentDocumentService.CurrentDocument != null;
        }

        /// <summary>
        /// OpenFile returns null when the dialog is cancelled or the file cannot be opened, and
        /// then nothing happens.
        /// </summary>
        public void ExecuteCustomSecTagsImportFromTemplateCommand(object parameter)
        {
            TypedDimensionViewModel dimension = (TypedDimensionViewModel)SelectedItem;
            XlsFile file = OpenFile();

            if (file == null)
            {
                return;
            }

            bool headersExist = false;
            int headerCount = 0;

            // headerCount is the number of headers plus one for the Name column; it is only used
            // once headersExist is true.
            CheckSheetAndHeadersExist(dimension, file, out headersExist, out headerCount);
            //make sure the uploaded sheet matches the template

            if (headersExist)
            {
                ProcessTemplate(dimension, file, headerCount);
            }
            else
            {
                _messageService.ShowError(
                       string.Format(Resources.CustomSecondaryTagsInvalidTemplateMessage, dimension.DisplayLabel),
                       Resources.MappingPaneViewModelInvalidImportTemplateCaption);
                return;
            }
        }

        public void Handle(CurrentDocumentChangedEvent args)
        {
            // A document change keeps the existing view models and reconciles them with the new
            // document.
            LoadReferencedTaxonomyHierarchicalStructure();
        }

        public void Handle(RefreshLinksCompletedEvent args)
        {
            // Link refreshes and taxonomy changes rebuild from scratch, because the set of
            // taxonomies may have changed.
            LoadReferencedTaxonomyHierarchicalStructure(true);
        }

        public void Handle(ActiveTaxonomyChangedEvent args)
        {
            LoadReferencedTaxonomyHierarchicalStructure(true);
        }

        private void _taxonomyService_EndLoadingTaxonomy(object sender, EventArgs e)
        {
            LoadReferencedTaxonomyHierarchicalStructure(true);
            SetIsCollapsedToFalse.Raise(this, new EventArgs());
        }

        private void TaxonomyViewModelAddTypedDomain(object sender, TypedDomainEventArgs e)
        {
            OnAddTypedDomain( e.TaxonomyId, e.TypedDimensionId);
        }

        /// <summary>
        /// First requires some entry in AllTaxonomies to contain the taxonomy id and throws
        /// InvalidOperationException otherwise; an unknown dimension simply returns.
        /// </summary>
        public void OnAddTypedDomain(string taxonomyId, string typedDimensionId)
        {
            SetFocusToCustomSecondaryTagsPane();

            var typedDimension = AllTaxonomies.First(
                t => t.GroupContainsTaxonomy(taxonomyId)).TypedDimensions.FirstOrDefault(
                dim => dim.DimensionId == typedDimensionId);

            if (typedDimension == null)
            {
                return;
            }

            // Setting SelectedItem first loads the form, and the add then replaces it only if the
            // editor state allows adding.
            SelectedItem = typedDimension;

            if (CanExecuteAddCommand(SelectedItem))
            {
                ExecuteAddCommand(SelectedItem);
            }
        }

        /// <summary>
        /// The lookup walks group, then dimension, then member, and returns silently at the first
        /// miss. Selecting the member loads the form before the delete runs.
        /// </summary>
        private void TaxonomyViewModelDeleteTypedDomain(object sender, TypedDomainEventArgs e)
        {
            SetFocusToCustomSecondaryTagsPane();

            // This matches Taxonomies by UniqueId, so only the taxonomy that created a group's
            // entry is found, not one merged into it later.
            var matchingTaxonomy = Taxonomies.FirstOrDefault(t => t.UniqueId == e.TaxonomyId);
            if (matchingTaxonomy == null)
            {
                return;
            }

            var matchingTypedDimension = matchingTaxonomy.TypedDimensions.FirstOrDefault(
                dim => dim.DimensionId == e.TypedDimensionId);

            if (matchingTypedDimension == null)
            {
                return;
            }

            var domainItem = matchingTypedDimension.GetMember(e.TypedDomainId);

            if (domainItem == null)
            {
                return;
            }

            SelectedItem = domainItem;

            if (CanExecuteDeleteCommand(SelectedItem))
            {
                ExecuteDeleteCommand(SelectedItem);
            }
        }

        /// <summary>
        /// Selecting the member first fills the form with a copy and sets EditUniqueId, which the
        /// edit mode then unlocks.
        /// </summary>
        private void TaxonomyViewModelEditTypedDomain(object sender, TypedDomainEventArgs e)
        {
            SetFocusToCustomSecondaryTagsPane();

            var matchingTaxonomy = Taxonomies.FirstOrDefault(t => t.UniqueId == e.TaxonomyId);
            if (matchingTaxonomy == null)
            {
                return;
            }

            var matchingTypedDimension = matchingTaxonomy.TypedDimensions.FirstOrDefault(
                dim => dim.DimensionId == e.TypedDimensionId);

            if (matchingTypedDimension == null)
            {
                return;
            }

            var domainItem = matchingTypedDimension.GetMember(e.TypedDomainId);

            if (domainItem == null)
            {
                return;
            }

            SelectedItem = domainItem;

            if (CanExecuteEditCommand(SelectedItem))
            {
                ExecuteEditCommand(SelectedItem);
            }
        }

        /// <summary>
        /// Queues a rebuild that keeps existing view models.
        /// </summary>
        public void ForceRefresh()
        {
            LoadReferencedTaxonomyHierarchicalStructure();
        }

        /// <summary>
        /// Removes unreferenced document items except those listed. For example, if A, B and C are
        /// unused and B is excluded, A and C are removed.
        /// </summary>
        public void RemoveUnusedTypedDomainItems(List<Guid> typedDomainIdsToExclude)
        {
            IEnumerable<ITypedDomainItem> allItemsNotUsed = GetNotUsedTypedDomainItems(_currentDocumentService.CurrentDocument.TypedDomainMembers);
            var excludedIds = new HashSet<Guid>(typedDomainIdsToExclude);

            List<ITypedDomainItem> itemsToRemove = allItemsNotUsed
                .Where(item => !excludedIds.Contains(item.Id))
                .ToList();

            // When nothing is to be removed, the document is not marked dirty and no rebuild is
            // queued.
            if (!itemsToRemove.Any())
            {
                return;
            }

            _currentDocumentService.CurrentDocument.IsDirty = true;
            _currentDocumentService.CurrentDocument.TypedDomainItems.RemoveRange(itemsToRemove);

            LoadReferencedTaxonomyHierarchicalStructure();
        }

        private void SetFocusToCustomSecondaryTagsPane()
        {
            DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.CustomSecondaryTags));
        }

        private void ClearAddEditForm()
        {
            DisplayName = string.Empty;
        }

        /// <summary>
        /// Proposes a file name such as "Country - Import Template" for a dimension labelled
        /// Country; the cast relies on the CanExecute check having required a dimension.
        /// </summary>
        private string GetPathToSaveFromSaveDialog()
        {
            return _pathSelectionService.TryGetSavePath(((TypedDimensionViewModel)SelectedItem).DisplayLabel + " - Import Template", PathFilter.ExcelAll);
        }

        private string GetPathToOpenFromOpenDialog()
        {
            return _pathSelectionService.TryGetOpenPath(PathFilter.ExcelAll);
        }

        /// <summary>
        /// An existing file is opened and then NewFile(1) replaces it with one blank sheet, so its
        /// old content is not kept when the file is saved.
        /// </summary>
        private XlsFile CreateFile(string fileToSave)
        {
            XlsFile file = File.Exists(fileToSave) ? new XlsFile(fileToSave, true) : new XlsFile();
            file.NewFile(1);
            file.ActiveSheet = 1;
            return file;
        }

        /// <summary>
        /// Any exception from Open, including one caused by the path of a cancelled dialog, turns
        /// into a null result.
        /// </summary>
        private XlsFile OpenFile()
        {
            string fileToOpen = GetPathToOpenFromOpenDialog();
            XlsFile file = new XlsFile();
            try
            {
                file.Open(fileToOpen);
            }
            catch
            {
                file = null;
            }
            return file;
        }

        /// <summary>
        /// Writes the header row: A1 holds "Name" and the field paths follow from column B. For
        /// example, headers ["Country", "Country/Code"] go to B1 and C1, since column i takes
        /// headers[i - 2].
        /// </summary>
        private void CreateColumns(ExcelFile file, TypedDimensionViewModel dimension)
        {
            file.SetCellValue(1, 1, "Name");
            file.AutofitCol(1, false, 1d);
            IReadOnlyList<string> headers = GetHeaders(dimension);
            //using index 2 as they will be 1 column out in the spread sheet
            for (int i = 2; i <= headers.Count + 1; i++)
            {
                file.SetCellValue(1, i, headers[i - 2]);
                file.AutofitCol(i, false, 1d);
            }
        }

        /// <summary>
        /// Only IOException is handled. When the low 16 bits of its HRESULT equal 32 (sharing
        /// violation, per the inline comment), the file-locked message is shown; otherwise the
        /// exception text is shown.
        /// </summary>
        private void SaveFile(ExcelFile file, string fileToSave)
        {
            try
            {
                file.Save(fileToSave);
                _messageService.ShowInformation(Resources.CustomSecondaryTagsTemplateCreatedMessage, Resources.MappingPaneViewModelImportExcelSuccessfulCaption);
            }
            catch (IOException ioException)
            {
                Log.Error($"An exception during saving file '{fileToSave}' : {ioException}");
                string msg = string.Format(Resources.PrintPreviewViewModelExportDocumentIOFileLockedException, fileToSave);
                int ioExceptionCode = System.Runtime.InteropServices.Marshal.GetHRForException(ioException);
                _messageService.ShowError((ioExceptionCode & ((1 << 16) - 1) /*0xFFFF*/) == 32 /*ERROR_SHARING_VIOLATION*/? msg : ioException.Message);
            }
        }

        /// <summary>
        /// Headers come from a fresh clone of the template, so they reflect the template's
        /// structure rather than any stored member's values.
        /// </summary>
        private IReadOnlyList<string> GetHeaders(TypedDimensionViewModel dimension)
        {
            List<string> headers = new List<string>();

            var template = _typedDomainItemFactory.Clone(dimension.DomainItemTemplate);
            var itemViewModel = _typedDomainItemViewModelFactory.Create(template, this);

            //Adding the highest level item like 'Country' into the spread sheet as well as the nested lower items
            if (!itemViewModel.IsReadOnly)
            {
                // A read-only root gets no column, but its children are still visited, with paths
                // that include its name.
                headers.Add(itemViewModel.MemberName);
            }

            headers.AddRange(GetHeaders(itemViewModel.Items, itemViewModel.MemberName));
            return headers;
        }

        /// <summary>
        /// Walks the tree depth-first and lists parents before children. For example, root Address
        /// with an editable child Street and a read-only child Region holding Code gives
        /// "Address/Street" and "Address/Region/Code". This order must match SetImportValues.
        /// </summary>
        private IEnumerable<string> GetHeaders(IEnumerable<TypedDomainItemViewModel> typedDomainItems, string parent)
        {
            List<string> headers = new List<string>();

            foreach (TypedDomainItemViewModel typedDomainItem in typedDomainItems)
            {
                string text = $"{parent}/{typedDomainItem.MemberName}";

                if (!typedDomainItem.IsReadOnly)
                {
                    headers.Add(text);
                }
                headers.AddRange(GetHeaders(typedDomainItem.Items, text));
            }
            return headers;
        }

        /// <summary>
        /// A sheet qualifies when A1 is "Name" and each header matches the next column from B in
        /// order; columns after the last header are not checked.
        /// </summary>
        private void CheckSheetAndHeadersExist(TypedDimensionViewModel dimension, ExcelFile file, out bool headersExist, out int headerCount)
        {
            IReadOnlyList<string> headers = GetHeaders(dimension);
            headersExist = false;
            headerCount = 0;

            // Sheets are checked in order until one has "Name" in A1 and matching headers; that
            // sheet stays active, and it is the one ProcessTemplate then reads.
            for (int sheet = 1; sheet <= file.SheetCount && !headersExist; sheet++)
            {
                string sheetName = file.GetSheetName(sheet);
                file.ActiveSheetByName = sheetName;
                object name = file.GetCellValue(1, 1);

                if (name != null && name.ToString() == "Name")
                {
                    // headerCount is set whenever A1 holds "Name", even if the headers later fail
                    // to match and the search moves on to the next sheet.
                    headerCount = headers.Count() + 1;
                    int column = 2;
                    headersExist = true;

                    foreach (string header in headers)
                    {
                        object value = file.GetCellValue(1, column);
                        if (value == null || value.ToString() != header)
                        {
                            // A mismatch makes the loop go on to the next sheet; a full match ends
                            // the loop with that sheet active.
                            headersExist = false;
                            break;
                        }
                        column++;
                    }
                }
            }
        }

        /// <summary>
        /// Reads rows from 2 downward on the active sheet and creates a member for each non-empty
        /// name the dimension does not already have. The name comparison is exact and
        /// case-sensitive, after trimming the cell.
        /// </summary>
        private void ProcessTemplate(TypedDimensionViewModel dimension, ExcelFile file, int headerCount)
        {
            int successfulInserts = 0;
            string name;
            // loop through the rows
            for (int row = 2; row <= file.RowCount; row++)
            {
                object nameCellValue = file.GetCellValue(row, 1);
                // headerCount > 1 means at least one editable field column besides Name; a
                // template with only Name imports nothing.
                if (headerCount > 1 && nameCellValue != null)
                {
                    name = nameCellValue.ToString().Trim();

                    // If the dimension doesn't contain the typed member, alias, create one.
                    if (!dimension.Members.Any(mem => mem.DisplayName == name))
                    {
                        // Each imported row gets its own fresh Guid, just as a manual add does.
                        ITypedDomainItem domainItem = _typedDomainItemFactory.Clone(dimension.DomainItemTemplate, Guid.NewGuid());
                        TypedDomainItemViewModel addItemViewModel = _typedDomainItemViewModelFactory.Create(domainItem, this);
                        addItemViewModel.DisplayName = name;

                        int columnIndex = 2;
                        // columnIndex starts at B and advances in the same depth-first order as
                        // GetHeaders, so each editable field reads its own column.
                        SetImportValues(addItemViewModel, file, row, ref columnIndex);

                        // Run validation to catch bad data as well as throw exceptions
                        if (addItemViewModel.IsValid)
                        {
                            // The member is added directly to both the tree and the document, so
                            // no rebuild is queued.
                            dimension.AddMember(addItemViewModel);

                            _currentDocumentService.CurrentDocument.TypedDomainItems.Add(domainItem);
                            successfulInserts++;
                        }
                    }
                }
            }

            // The message is singular for exactly one insert and plural otherwise, and only a
            // successful import marks the document dirty.
            if (successfulInserts > 0)
            {
                _messageService.ShowInformation(successfulInserts == 1 ?
                 string.Format(Resources.CustomSecondaryTagsOneRowProcessedMessage, successfulInserts) :
                 string.Format(Resources.CustomSecondaryTagsNumberOfRowsProcessedMessage, successfulInserts), Resources.CustomSecondaryTagsSuccessfulImportMessage);
                _currentDocumentService.CurrentDocument.IsDirty = true;

                return;
            }
            _messageService.ShowInformation(Resources.CustomSecondaryTagsZeroRowsProcessedMessage, Resources.CustomSecondaryTagsUnSuccessfulImportMessage);
        }

        // import values don't include read only fields as they get a value from the higher typed member
        private void SetImportValues(TypedDomainItemViewModel addItemViewModel, ExcelFile file, int rowIndex, ref int columnIndex)
        {
            // An empty cell leaves the template's value in place, but the column is still consumed
            // so the later fields stay aligned.
            if (!addItemViewModel.IsReadOnly)
            {
                object cellValue = file.GetCellValue(rowIndex, columnIndex);
                if (cellValue != null)
                {
                    addItemViewModel.MemberValue = cellValue.ToString().Trim();
                }
                columnIndex++;
            }
            foreach (TypedDomainItemViewModel itemViewModel in addItemViewModel.Items)
            {
                SetImportValues(itemViewModel, file, rowIndex, ref columnIndex);
            }
        }

        /// <summary>
        /// If SelectedItem is a typed domain item it creates a new TypedDomainItemViewModel with the same values as SelectedItem, 
        /// so that when a user makes changes to the selecteditem it only displays the changes when they have saved.
        /// </summary>
        private void UpdateAddEditFormValues()
        {
            // The rebuild can change the tree's selection, and this guard keeps the open form
            // intact while that happens.
            if (_isBusyUpdatingCollection)
            {
                return;
            }
            PropertiesViewItems.Clear();
            // Reset first, so a non-item selection leaves no stale id for saving or for the
            // rebuild.
            EditUniqueId = Guid.Empty;
            var typedDomainItemViewModel = SelectedItem as TypedDomainItemViewModel;

            if (typedDomainItemViewModel != null)
            {
                EditUniqueId = typedDomainItemViewModel.TypedDomainItem.Id;

                // Unity matches this override by the constructor parameter name "typedDomainItem";
                // the clone keeps edits in the form away from the tree's item until it is saved.
                var overrides = new ParameterOverrides
                    {
                        {"typedDomainItem", _typedDomainItemFactory.Clone(typedDomainItemViewModel.TypedDomainItem)}
                    };

                var newViewModel = _container.Resolve<TypedDomainItemViewModel>(overrides.OnType<TypedDomainItemViewModel>());

                PropertiesViewItems.Add(newViewModel);
                newViewModel.StartChangeTracking();
            }

            // Tells the binding that the name changed, which also triggers the indexer validation
            // again.
            OnPropertyChanged(() => DisplayName);
            ExpandSelectedItem.Raise(this, new EventArgs());
        }

        //gets the Dimensions for the current taxonomies and gets the TypedMembers from the _currentDocumentService
        private void LoadReferencedTaxonomyHierarchicalStructure(bool clearExisting = false)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Log.DebugFormat("LoadReferencedTaxonomyHierarchicalStructure() - entered.");
                if (_currentDocumentService.CurrentDocument != null)
                {
                    _isBusyUpdatingCollection = true;
                    // Marks the rebuild as running so UpdateAddEditFormValues leaves the form
                    // alone.
                    var allTaxonomies = _taxonomyService.GetLoadedTaxonomies();

                    if (clearExisting)
                    {
                        AllTaxonomies.Clear();
                        Taxonomies.Clear();
                    }

                    foreach (ApplicationTaxonomy taxonomy in allTaxonomies)
                    {
                        var overrides = new ParameterOverrides { { "taxonomy", taxonomy } };
                        TypedTaxonomyViewModel typedTaxonomyViewModel = _container.Resolve<TypedTaxonomyViewModel>(overrides.OnType<TypedTaxonomyViewModel>());

                        // For example, taxonomies T1 and T2 both in group "G": T1 creates the "G"
                        // entry, while T2 goes only into AllTaxonomies and is merged into T1's
                        // entry through AddTaxonomy.
                        if (Taxonomies.All(tx => tx.DisplayLabel != taxonomy.TaxonomyGroupName))
                        {
                            Taxonomies.Add(typedTaxonomyViewModel);
                            AllTaxonomies.Add(typedTaxonomyViewModel);
                        }
                        else
                        {
                            if (Taxonomies.All(tx => tx.UniqueId != taxonomy.UniqueId))
                            {
                                AllTaxonomies.Add(typedTaxonomyViewModel);
                            }

                            // From here on typedTaxonomyViewModel is the group's existing entry,
                            // so the member reconciliation below runs on the dimensions shown in
                            // the tree.
                            typedTaxonomyViewModel = Taxonomies.First(t => t.DisplayLabel == taxonomy.TaxonomyGroupName);
                            if (typedTaxonomyViewModel.UniqueId != taxonomy.UniqueId)
                            {
                                typedTaxonomyViewModel.AddTaxonomy(taxonomy);
                            }
                        }

                        foreach (TypedDimensionViewModel typedDimensionViewModel in typedTaxonomyViewModel.TypedDimensions)
                        {
                            // Picks the document items for this taxonomy, this dimension and the
                            // template's element name.
                            IReadOnlyList<ITypedDomainItem> typedDomainItems = _currentDocumentService.CurrentDocument.TypedDomainItems.GetItemsByDimesionAndElementName(taxonomy.UniqueId, typedDimensionViewModel.DimensionId, typedDimensionViewModel.DomainItemTemplate.ElementName);

                            var typedDomainMemberUniqueIds = new HashSet<Guid>(typedDomainItems.Select(member => member.Id));

                            foreach (ITypedDomainItem member in typedDomainItems)
                            {
                                // The item just edited gets its view model replaced so the tree
                                // shows the saved values.
                                if (member.Id == EditUniqueId)
                                {
                                    TypedDomainItemViewModel oldViewModel = typedDimensionViewModel.GetMember(EditUniqueId);

                                    if (oldViewModel != null)
                                    {
                                        typedDimensionViewModel.RemoveMember(oldViewModel);
                                    }
                                }

                                // Only ids not yet present get new view models, which preserves
                                // the existing ones and their tree state.
                                if (!typedDimensionViewModel.HasMember(member.Id))
                                {
                                    TypedDomainItemViewModel viewModel = _typedDomainItemViewModelFactory.Create(member, this);

                                    typedDimensionViewModel.AddMember(viewModel);
                                }
                            }

                            // Members whose ids are no longer in the document are collected into a
                            // list first, because removing members while enumerating Members would
                            // alter the collection during iteration.
                            List<TypedDomainItemViewModel> removedItems = typedDimensionViewModel.Members
                                .Where(member => !typedDomainMemberUniqueIds.Contains(member.TypedDomainItem.Id)).ToList();

                            // if the _currentDocumentService has changed so that the typed members were removed
                            // those members and their children need to be removed from the view model
                            foreach (TypedDomainItemViewModel removedItem in removedItems)
                            {
                                typedDimensionViewModel.RemoveMember(removedItem);
                            }
                        }
                    }
                    _isBusyUpdatingCollection = false;
                }
                else
                {
                    // With no document, any open form is cancelled and the groups are cleared.
                    if (InAddMode || InEditMode)
                    {
                        ExecuteCancelCommand(null); // cancel edit
                    }
                    Taxonomies.Clear();
                }
                Log.DebugFormat("LoadReferencedTaxonomyHierarchicalStructure() - exited.");
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Compares trimmed, upper-cased names against the document's members that have the same
        /// taxonomy and dimension. For example, adding " north " next to "North" is a duplicate,
        /// and a blank name is invalid.
        /// </summary>
        private bool ValidateDisplayName(string value)
        {
            var valid = true;
            if (_currentDocumentService.CurrentDocument == null)
            {
                // Returns before the blank-name check, so any name passes when no document is
                // open.
                return true; // not going to save it so don't need to check for duplicate member names
            }
            // In edit mode the item's own id is excluded, so keeping its current name still
            // validates.
            if (InEditMode && PropertiesViewItems.Count > 0 && EditUniqueId != Guid.Empty)
            {

                valid = !_currentDocumentService.CurrentDocument.TypedDomainMembers.Where(typedDomMember =>
                    typedDomMember.Id != EditUniqueId && typedDomMember.TaxonomyId == PropertiesViewItems[0].TypedDomainItem.TaxonomyId &&
                    typedDomMember.DimensionId == PropertiesViewItems[0].TypedDomainItem.DimensionId
                    ).Select(typedDomMember => typedDomMember.DisplayName.Trim().ToUpper()).Contains(value.Trim().ToUpper());
            }
            // Reads the first form item without a count check; add mode relies on
            // ExecuteAddCommand having put exactly one item in the form.
            if (InAddMode)
            {
                //Check to see if the name is a duplicate, if it's not then return true like it was
                //Check that taxonomy id and dimension name match then if the name already exists else it doesn't matter what the name is
                valid = !_currentDocumentService.CurrentDocument.TypedDomainMembers.Where(typedDomMember =>
                    typedDomMember.TaxonomyId == PropertiesViewItems[0].TypedDomainItem.TaxonomyId &&
                    typedDomMember.DimensionId == PropertiesViewItems[0].TypedDomainItem.DimensionId
                    ).Select(typedDomMember => typedDomMember.DisplayName.Trim().ToUpper()).Contains(value.Trim().ToUpper());
            }

            return !String.IsNullOrEmpty(value.Trim()) && valid;
        }

        #region This code is for removing unused typed dimension members when linkbase links are deleted

        /// <summary>
        /// Returns true when the single item is missing from the unused result, which means a tag
        /// or, in DPM documents, a table still refers to it.
        /// </summary>
        private bool CheckTypedDomainItemInUse(TypedDomainItemViewModel typedDomainItemViewModel)
        {
            List<ITypedDomainItem> typedDomainItemsToCheck = new List<ITypedDomainItem>
                {
                    typedDomainItemViewModel.TypedDomainItem
                };
            bool anyTypedDomainItemNotUsed = GetNotUsedTypedDomainItems(typedDomainItemsToCheck).Any();

            return !anyTypedDomainItemNotUsed;
        }

        /// <summary>
        /// An item counts as unused when no tag in scope refers to its id in scenario or segment
        /// content. For non-DPM documents the scope is the tags anchored in the current segment,
        /// and for DPM documents it is the typed dimension table tags.
        /// </summary>
        private IEnumerable<ITypedDomainItem> GetNotUsedTypedDomainItems(IReadOnlyCollection<ITypedDomainItem> typedDomainItemstoCheck)
        {
            IReadOnlyCollection<IXbrlTag> tags = _currentDocumentService.CurrentDocument.IsDPMDocument
                ? _currentDocumentService.CurrentDocument.TypedDimensionTableTags
                : _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByAnchorRefs(GetCurrentDocumentAnchorRefs()); // there is no need to check other segments, if a tag is used in another segment then it has already been saved to the typedDomainItemstoCheck

            ISet<Guid> allTagScenarioContentMembersIds = GetTagsScenarioContentTypedMemberIds(tags);
            ISet<Guid> allTagSegmentContentMembersIds = GetTagsSegmentContentTypedMemberIds(tags);

            List<ITypedDomainItem> typedDomainItems = typedDomainItemstoCheck
                .Where(tdi => 
                    !allTagScenarioContentMembersIds.Contains(tdi.Id) && 
                    !allTagSegmentContentMembersIds.Contains(tdi.Id))
                .ToList();

            if (!_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                return typedDomainItems; // return items which are not referenced by tags
            }

            // DPM documents also keep any item that a table reference uses on the Z axis.
            foreach (var domainItem in typedDomainItemstoCheck)
            {
                if (GetTablesUsingTypedDomainItem(domainItem).Any() && 
                    typedDomainItems.Any(dom => dom.Id == domainItem.Id))
                {
                    // typedDomainItems holds the same objects as the input, so removing the input
                    // object takes it out of the result.
                    typedDomainItems.Remove(domainItem);
                }
            }

            return typedDomainItems;
        }

        /// <summary>
        /// Collects the anchor ids of the anchor bookmarks in the current segment's new content,
        /// which select the tags to check.
        /// </summary>
        private IEnumerable<string> GetCurrentDocumentAnchorRefs()
        {
            return _currentDocumentService.CurrentDocument.CurrentSegment.NewContent.Bookmarks
                .Where(b => b.IsAnchorBookmark())
                .Select(b => b.GetTagAnchorId());
        }

        private ISet<Guid> GetTagsSegmentContentTypedMemberIds(IEnumerable<IXbrlTag> tags)
        {
            // A HashSet makes the per-item Contains checks constant-time.
            return new HashSet<Guid>(
                    tags.SelectMany(tag => tag.SegmentContent.OfType<TypedDomainMemberReference>())
                        .Select(typedRef => typedRef.TypedReferenceObjectId));
        }

        private ISet<Guid> GetTagsScenarioContentTypedMemberIds(IEnumerable<IXbrlTag> tags)
        {
            return new HashSet<Guid>(
                    tags.SelectMany(tag => tag.ScenarioContent.OfType<TypedDomainMemberReference>())
                        .Select(typedRef => typedRef.TypedReferenceObjectId));
        }

        private IEnumerable<ITableReference> GetTablesUsingTypedDomainItem(ITypedDomainItem domainItem)
        {
            // Only Z-axis use counts here.
            return _currentDocumentService.CurrentDocument.TableReferences.GetAllTableReferences()
                    .Where(reference => reference.IsUsingTypedDomainMember(domainItem, Axis.Z));
        }

        #endregion
        #region The methods for the comboboxes to get typed dimensions and then typed domain elements etc. 

        /// <summary>
        /// Returns an empty list when no document is open, so callers get no items instead of an
        /// error.
        /// </summary>
        internal IEnumerable<ITypedDomainItem> GetDomainItems(string taxonomyId, string dimensionName, string domainElementName)
        {
            if (_currentDocumentService.CurrentDocument == null)
            {
                return new List<ITypedDomainItem>();
            }
            return _currentDocumentService.CurrentDocument.TypedDomainItems.GetItemsByDimesionAndElementName(taxonomyId, dimensionName, domainElementName);
        }

        #endregion
        #region To implement IDataErrorInfo

        /// <summary>
        /// There is no object-level error; validation is per property through the indexer.
        /// </summary>
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// Only DisplayName is validated, and only while a form is open (| binds tighter than
        /// &amp;&amp;). It also records DisplayNameIsValid, which the save command reads, and with
        /// nothing selected the name counts as valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string validationResult = null;

                if (columnName == "DisplayName" && InAddMode | InEditMode)
                {
                    if (SelectedItem != null && !ValidateDisplayName(DisplayName))
                    {
                        validationResult = Resources.CustomSecondaryTagsDisplayNameValidationMessage;
                        DisplayNameIsValid = false;
                    }
                    else
                    {
                        DisplayNameIsValid = true;
                    }
                }

                return validationResult;
            }
        }
        #endregion
    }
}
