/*
 * Manages the list of XBRL entities held by the current document of the application menu view
 * model, with separate form state for adding and for editing an entity. Commands switch between
 * browse, add and edit modes by toggling visibility, mode and button flags. The save commands
 * write the name, a cloned country, a cloned scheme and the identifier into Entities and mark the
 * document dirty. The OnPropertyChanged override chains reactions: a country change rebuilds the
 * shared scheme list from the taxonomy configuration, and the resulting Schemes change selects its
 * first scheme for the active mode. The IDataErrorInfo indexer validates each form field and sets
 * the flags that FormIsValid combines.
 */
namespace GalveRia.EntityContext
{
    using Common;
    using Common.Events;
    using Common.Extensions;
    using Common.Helpers;
    using Common.Interfaces;
    using Common.ViewModelInfrastructure;
    using EnsureThat;
    using Interfaces;
    using Kent.Boogaart.HelperTrinity.Extensions;
    using Unity;
    using Services.Application.Contracts.MessageService;
    using Services.Contracts.Events;
    using Services.Contracts.ReportVariables;
    using Services.Contracts.Taxonomy;
    using Data;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;

    public class EntityContextViewModel : ViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Substring that a scheme description must contain to survive RemoveNonLeiSchemesIfNeeded
        /// for ESEF-based taxonomies; the match is case-sensitive.
        /// </summary>
        private const string LeiNamePart = "LEI";
        private readonly IMessageService _messageService;
        /// <summary>
        /// Source of the current document, its Entities and the shared Countries list; most
        /// commands and the button setters read its CurrentDocument.
        /// </summary>
        private readonly ApplicationMenuViewModel _avm = null;
        private readonly ITaxonomyViewModel _tvm = null;
        private readonly ITaxonomyService _taxonomyService = null;
        private readonly IReportVariableItemUsageFilter _reportVariableItemUsageFilter;

        /// <summary>
        /// Validity flags written as a side effect of the indexer and combined by FormIsValid; add
        /// and edit validation share them, and each keeps its last value until its field is checked
        /// again.
        /// </summary>
        private bool _nameValid;
        private bool _urlValid;
        private bool _idValid;
        private bool _canCountryOfIncorporationBeEditable;
        private Visibility _addvisibilityy;
        private Visibility _editvisibilityy;
        private bool _inEditMode;
        private bool _inAddMode;
        private bool _deleteButtonMode;
        private bool _editButtonMode;
        private bool _addButtonMode;
        private string _nameAdd;
        /// <summary>
        /// Raised by ExecuteClose through the Raise extension so the hosting view can close.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        [Dependency]
        public GenericILog<EntityContextViewModel> Logger { get; set; }

        /// <summary>
        /// Display visibility of add ui
        /// </summary>
        public Visibility AddVisibilityy
        {
            get { return _addvisibilityy; } 
            set
            {
                _addvisibilityy = value; 
                OnPropertyChanged(nameof(AddVisibilityy));
            }
        }

        /// <summary>
        /// Display visibility of edit ui
        /// </summary>
        public Visibility EditVisibilityy
        {
            get { return _editvisibilityy; }
            set
            {
                _editvisibilityy = value;
                OnPropertyChanged(nameof(EditVisibilityy));
            }
        }

        /// <summary>
        /// Display Edit ui
        /// </summary>
        public bool InEditMode
        {
            get { return _inEditMode; }
            set
            {
                _inEditMode = value;
                OnPropertyChanged(nameof(InEditMode));
            }
        }

        /// <summary>
        /// Display add ui
        /// </summary>
        public bool InAddMode
        {
            get { return _inAddMode; }
            set
            {
                _inAddMode = value;
                OnPropertyChanged(nameof(InAddMode));
            }
        }

        /// <summary>
        /// Enable Delete button
        /// </summary>
        public bool DeleteButtonMode
        {
            get { return _deleteButtonMode; }
            set
            {
                var enableAddButton = value;
                // Setting the delete flag also writes the add-button flag directly, without
                // raising AddButtonMode, and forces it to false for DPM documents.
                if (_avm.CurrentDocument is not null && _avm.CurrentDocument.IsDPMDocument)
                    enableAddButton = false;
                _addButtonMode = enableAddButton;
                _deleteButtonMode = value;
                OnPropertyChanged(nameof(DeleteButtonMode));
            }
        }

        /// <summary>
        /// Enable Edit button
        /// </summary>
        public bool EditButtonMode
        {
            get { return _editButtonMode; }
            set
            {
                _editButtonMode = value;
                OnPropertyChanged(nameof(EditButtonMode));
            }
        }

        /// <summary>
        /// Enable Add button
        /// </summary>
        public bool AddButtonMode
        {
            get { return _addButtonMode; }
            set
            {
                var enableAddButton = value;
                // A DPM document never gets an enabled add button, whatever value is assigned.
                if (_avm.CurrentDocument is not null && _avm.CurrentDocument.IsDPMDocument)
                    enableAddButton = false;
                _addButtonMode = enableAddButton;
                OnPropertyChanged(nameof(AddButtonMode));
            }
        }

        /// <summary>
        /// Name typed in the add form; the indexer validates it under this property name, and it is
        /// trimmed when saved.
        /// </summary>
        public string NameToAdd
        {
            get { return _nameAdd; }
            set
            {
                _nameAdd = value;
                OnPropertyChanged(nameof(NameToAdd));
            }
        }

        private EntityScheme _selectedScheme;

        public EntityScheme SelectedScheme
        {
            get { return _selectedScheme; }
            set
            {
                _selectedScheme = value;
                OnPropertyChanged("SelectedScheme");
                // The URI is read through the selected scheme, so a new scheme means a new URI for
                // the view.
                OnPropertyChanged(() => SelectedSchemeUri);
            }
        }

        public string SelectedSchemeUri
        {
            get { return _selectedScheme?.SchemeUri ?? string.Empty; }
            set
            {
                // Writes into the selected scheme object itself after trimming, so a scheme must
                // be selected before this setter runs.
                _selectedScheme.SchemeUri = value != null ? value.Trim() : null;
                OnPropertyChanged(nameof(SelectedSchemeUri));
            }
        }

        private string _entityId;

        public string EntityId
        {
            get { return _entityId; }
            set
            {
                _entityId = value;
                OnPropertyChanged(nameof(EntityId));
            }
        }

        public bool SchemeUriEditEnabled
        {
            // Only the scheme described as Other lets the user type a scheme URI; the other
            // schemes bring their URI from the taxonomy.
            get { return _selectedScheme != null && _selectedScheme.SchemeDescription == "Other"; }
        }

        private Country _selectedCountry;

        public Country SelectedCountry
        {
            get { return _selectedCountry; }
            set
            {
                _selectedCountry = value;
                OnPropertyChanged(nameof(SelectedCountry));
            }
        }

        /// <summary>
        /// Edit-form counterparts of the add fields; they are loaded from the selected grid row and
        /// written back by ExecuteSaveEdit.
        /// </summary>
        private string _nameEdit;

        public string NameToEdit
        {
            get { return _nameEdit; }
            set
            {
                _nameEdit = value;
                OnPropertyChanged(nameof(NameToEdit));
            }
        }

        private EntityScheme _editSelectedScheme;

        public EntityScheme EditSelectedScheme
        {
            get { return _editSelectedScheme; }
            set
            {
                _editSelectedScheme = value;
                OnPropertyChanged(nameof(EditSelectedScheme));
                OnPropertyChanged(() => EditSelectedSchemeUri);
            }
        }

        public string EditSelectedSchemeUri
        {
            get { return _editSelectedScheme?.SchemeUri ?? string.Empty; }
            set
            {
                _editSelectedScheme.SchemeUri = value != null ? value.Trim() : null;
                OnPropertyChanged(nameof(EditSelectedSchemeUri));
            }
        }

        private string _editEntityId;

        public string EditEntityId
        {
            get { return _editEntityId; }
            set
            {
                _editEntityId = value;
                OnPropertyChanged(nameof(EditEntityId));
            }
        }

        public bool EditSchemeUriEditEnabled
        {
            get { return _editSelectedScheme != null && _editSelectedScheme.SchemeDescription == "Other"; }
        }

        private Country _editSelectedCountry;

        public Country EditSelectedCountry
        {
            get { return _editSelectedCountry; }
            set
            {
                _editSelectedCountry = value;
                OnPropertyChanged(nameof(EditSelectedCountry));
            }
        }

        private string _editUniqueId;

        public string EditUniqueId
        {
            get { return _editUniqueId; }
            set
            {
                _editUniqueId = value;
                OnPropertyChanged(nameof(EditUniqueId));
            }
        }

        /// <summary>
        /// Set on entering edit mode from the document's author settings.
        /// </summary>
        public bool CanCountryOfIncorporationBeEditable
        {
            get => _canCountryOfIncorporationBeEditable;
            set => SetValue(ref _canCountryOfIncorporationBeEditable, value);
        }

        /// <summary>
        /// False while adding or editing, so the grid selection cannot change while a form is open.
        /// </summary>
        private bool _enableSelection;

        public bool EnableSelection
        {
            get { return _enableSelection; }
            set
            {
                _enableSelection = value;
                OnPropertyChanged(nameof(EnableSelection));
            }
        }

        private XbrlEntity _gridSelectedItem;

        public XbrlEntity GridSelectedItem
        {
            get { return _gridSelectedItem; }
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
            }
        }

        /// <summary>
        /// Entity whose values ExecuteCancelEdit restores; set by ExecuteEdit.
        /// </summary>
        private XbrlEntity _gridSelectedItemCopy;

        public XbrlEntity GridSelectedItemCopy
        {
            get { return _gridSelectedItemCopy; }
            set
            {
                _gridSelectedItemCopy = value;
                OnPropertyChanged(nameof(GridSelectedItemCopy));
            }
        }

        /// <summary>
        /// Null when there is no current document; it returns the document's own collection, so
        /// adding or removing here changes the document.
        /// </summary>
        public ObservableCollection<XbrlEntity> Entities => _avm.CurrentDocument?.Entities;

        public ObservableCollection<Country> Countries
        {
            // Stored on the application menu view model, so every consumer of that model sees the
            // same country list.
            get => _avm.Countries;
            set
            {
                _avm.Countries = value;
                OnPropertyChanged(nameof(Countries));
            }
        }

        /// <summary>
        /// Shared by the add and edit forms and rebuilt in place by the country cases of
        /// OnPropertyChanged. The field is assigned directly in places, which raises no change
        /// until the rebuild raises Schemes.
        /// </summary>
        private ObservableCollection<EntityScheme> _schemes;

        public ObservableCollection<EntityScheme> Schemes
        {
            get => _schemes;
            set
            {
                _schemes = value;
                OnPropertyChanged(nameof(Schemes));
            }
        }

        public ICommand AddCommand { get; set; }

        public ICommand SaveAddCommand { get; set; }

        public ICommand CancelAddCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public ICommand EditCommand { get; set; }

        public ICommand SaveEditCommand { get; set; }

        public ICommand CancelEditCommand { get; set; }

        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Validation for the form
        /// </summary>
        public bool FormIsValid => _nameValid && _urlValid && _idValid;

        /// <summary>
        /// Always null: object-level errors are not reported, only the per-property messages from
        /// the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        public EntityContextViewModel(IMessageService messageService,
            ApplicationMenuViewModel avm,
            ITaxonomyViewModel tvm,
            ITaxonomyService taxonomyService,
            IReportVariableItemUsageFilter reportVariableItemUsageFilter)
        {
            AddVisibilityy = Visibility.Collapsed;
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(tvm, nameof(tvm)).IsNotNull();
            Ensure.That(reportVariableItemUsageFilter, nameof(reportVariableItemUsageFilter)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

            _messageService = messageService;
            _avm = avm;
            _tvm = tvm;
            _taxonomyService = taxonomyService;
            _reportVariableItemUsageFilter = reportVariableItemUsageFilter;

            // All three flags start true, so FormIsValid, and with it both save commands, are
            // enabled before any field has been validated.
            _nameValid = true;
            _urlValid = true;
            _idValid = true;

            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;
            // These button setters read _avm.CurrentDocument, so they must follow the _avm
            // assignment above.
            DeleteButtonMode = true;
            AddButtonMode = true;
            EditButtonMode = true;
            // Reads Entities.Count, so a current document must exist when the view model is built.
            InitialRowSelected();

            EditCommand = new DelegateCommand(ExecuteEdit, CanExecuteEdit);
            SaveEditCommand = new DelegateCommand(ExecuteSaveEdit, CanExecuteSaveEdit);
            CancelEditCommand = new DelegateCommand(ExecuteCancelEdit, CanExecuteCancelEdit);

            AddCommand = new DelegateCommand(ExecuteAdd, CanExecuteAdd);
            SaveAddCommand = new DelegateCommand(ExecuteSaveAdd, CanExecuteSaveAdd);
            CancelAddCommand = new DelegateCommand(ExecuteCancelAdd, CanExecuteCancelAdd);

            DeleteCommand = new DelegateCommand(ExecuteDelete, CanExecuteDelete);

            CloseCommand = new DelegateCommand(ExecuteClose, CanExecuteClose);
        }

        /// <summary>
        /// Loads the first entity into the edit form and selects it in the grid; with no entities
        /// nothing changes. A fresh _schemes list is created first because assigning
        /// EditSelectedCountry clears and refills it in OnPropertyChanged. Assigning
        /// GridSelectedItem last reloads the edit fields again, this time with clones of the
        /// country and scheme.
        /// </summary>
        public void InitialRowSelected()
        {
            if (Entities.Count > 0)
            {
                _schemes = new ObservableCollection<EntityScheme>();
                NameToEdit = Entities[0].Name;
                EditSelectedCountry = Entities[0].CountryOfIncorporation;
                EditSelectedScheme = Entities[0].Scheme;
                EditEntityId = Entities[0].EntityIdentifier;
                GridSelectedItem = Entities[0];
            }
        }

        /// <summary>
        /// Layers side effects on top of property notifications. Each case runs its reactions,
        /// which may raise further notifications recursively, before base.OnPropertyChanged tells
        /// listeners about the original property.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Reached only when a change is raised under the command's name; it shows the add
                // panel and enters add mode.
                case nameof(AddCommand):
                    EditVisibilityy = Visibility.Collapsed;
                    AddVisibilityy = Visibility.Visible;
                    InAddMode = true;
                    break;
                case nameof(EditCommand):
                    AddVisibilityy = Visibility.Collapsed;
                    EditVisibilityy = Visibility.Visible;
                    break;
                // Rebuilds the scheme list for the edit form: the country's taxonomy schemes, then
                // Eea and Other, then the LEI filter. For a country with two configured schemes
                // this gives four entries before filtering, or just Eea and Other for a null
                // country or one absent from the taxonomy. Raising Schemes afterwards lets the
                // edit form pick the first entry when in edit mode.
                case nameof(EditSelectedCountry):
                    // _schemes must already exist here, since this case clears it without creating
                    // it.
                    _schemes.Clear();
                    var editCountrySchemes = _editSelectedCountry != null
                        ? GetCountrySchemes(_editSelectedCountry.Name)
                        : Enumerable.Empty<EntityScheme>();
                    _schemes.AddRange(editCountrySchemes);
                    _schemes.Add(EntityScheme.Eea);
                    _schemes.Add(EntityScheme.Other);
                    RemoveNonLeiSchemesIfNeeded();
                    OnPropertyChanged(nameof(Schemes));
                    break;
                // Same rebuild for the add form, but the taxonomy lookup is inline, and the
                // country must be non-null because its Name is read directly.
                case nameof(SelectedCountry):
                    if (_schemes == null)
                        _schemes = new ObservableCollection<EntityScheme>();
                    _schemes.Clear();
                    // The configuration depends on whether the document is a DPM document; the
                    // first child whose Label equals the country name supplies the schemes.
                    var taxonomy = _taxonomyService.GetTaxonomyConfiguration(_avm.CurrentDocument.IsDPMDocument);
                    var list = taxonomy.Children.Where(item => item.Label == _selectedCountry.Name)
                        .Select(item => item.Schemes).FirstOrDefault();
                    if (list != null)
                        list.ToList().ForEach(x =>
                        {
                            _schemes.Add(x);
                        });
                    _schemes.Add(EntityScheme.Eea);
                    _schemes.Add(EntityScheme.Other);
                    RemoveNonLeiSchemesIfNeeded();
                    OnPropertyChanged(nameof(Schemes));
                    break;
                // Selects the first scheme for whichever mode is active; outside both modes the
                // current selection is left alone. Callers that load a specific scheme therefore
                // assign the country first and the scheme after, or the scheme would be replaced
                // by the first list entry.
                case nameof(Schemes):
                    if(InAddMode)
                        SelectedScheme = _schemes[0];
                    if(InEditMode)
                        EditSelectedScheme = _schemes[0];
                    break;
                // Raising these makes bindings read the URI enabled state and the identifier
                // again, so the identifier can be revalidated against the new scheme's pattern.
                case nameof(SelectedScheme):
                    OnPropertyChanged(nameof(SchemeUriEditEnabled));
                    OnPropertyChanged(nameof(EntityId));
                    break;
                case nameof(EditSelectedScheme):
                    OnPropertyChanged(nameof(EditSchemeUriEditEnabled));
                    OnPropertyChanged(nameof(EditEntityId));
                    break;
                // Mirrors the chosen grid row into the edit fields. The country is assigned before
                // the scheme so the scheme list is rebuilt first; the entity's own scheme then
                // overwrites any first-entry choice made by the Schemes case.
                case nameof(GridSelectedItem):
                    if (GridSelectedItem != null)
                    {
                        EditUniqueId = GridSelectedItem.Id;
                        NameToEdit = GridSelectedItem.Name;
                        EditEntityId = GridSelectedItem.EntityIdentifier;
                        EditSelectedCountry = (Country)GridSelectedItem.CountryOfIncorporation?.Clone();
                        EditSelectedScheme = (EntityScheme) GridSelectedItem.Scheme?.Clone();
                        OnPropertyChanged(nameof(EditSchemeUriEditEnabled));
                    }
                    break;
            }
            base.OnPropertyChanged(e);

        }

        public bool CanExecuteClose(object param)
        {
            return true;
        }

        public void ExecuteClose(object param)
        {
            RequestClose.Raise(this, EventArgs.Empty);
        }

        public bool CanExecuteAdd(object param)
        {
            // Add is offered only for a non-DPM document, and only while neither add nor edit is
            // in progress.
            return _avm.CurrentDocument != null && !_avm.CurrentDocument.IsDPMDocument && !InAddMode && !InEditMode;
        }

        /// <summary>
        /// Enters add mode and locks the grid and the other buttons. InAddMode is set before
        /// ResetAddForm, so the country assignment there leads the Schemes case to select the first
        /// scheme for the add form.
        /// </summary>
        public void ExecuteAdd(object param)
        {
            EditVisibilityy = Visibility.Collapsed;
            AddVisibilityy = Visibility.Visible;
            InAddMode = true;
            InEditMode = false;
            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;
            EnableSelection = false;
            ResetAddForm();
        }
        
        private void ResetAddForm()
        {
            // Single requires exactly one country named United Kingdom; none or several throw.
            // Assigning the country rebuilds the add scheme list.
            SelectedCountry = _avm.Countries.Where(country => country.Name == "United Kingdom").Single();
            EntityId = string.Empty;
            NameToAdd = string.Empty;
        }
        
        public bool CanExecuteSaveAdd(object param)
        {
            // Depends only on the flags last set by the indexer, not on a fresh validation.
            return FormIsValid;
        }

        public void ExecuteSaveAdd(object param)
        {
            // Without a selected scheme the save is silently ignored, and add mode stays on.
            if (SelectedScheme == null)
                return;

            // The name is trimmed but the identifier is stored as typed; country and scheme are
            // stored as clones of the form's selections.
            var entity = new XbrlEntity
            {
                Name = NameToAdd.Trim(),
                CountryOfIncorporation = (Country)SelectedCountry.Clone(),
                Scheme = (EntityScheme) SelectedScheme.Clone(),
                EntityIdentifier = EntityId
            };
            Entities.Add(entity);
            OnPropertyChanged(nameof(Entities));
            // The modes are cleared before GridSelectedItem is set, so the resulting edit-form
            // reload rebuilds the schemes without auto-selecting one and keeps the new entity's
            // scheme.
            InAddMode = false;
            InEditMode = false;
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;
            GridSelectedItem = entity;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
            _avm.CurrentDocument.IsDirty = true;
        }

        public bool CanExecuteCancelAdd(object param)
        {
            return true;
        }

        /// <summary>
        /// Leaves add mode, blanks the add fields and resets the add country to United Kingdom. It
        /// then reloads the first entity into the edit form the same way InitialRowSelected does;
        /// with no entities the edit panel is hidden.
        /// </summary>
        public void ExecuteCancelAdd(object param)
        {
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;
            NameToAdd = "";
            EntityId = "";
            // InAddMode is already false here, so the scheme list is rebuilt for the add country
            // but no scheme is selected.
            SelectedCountry = _avm.Countries.Where(country => country.Name == "United Kingdom").Single();
            if (Entities.Count > 0)
            {
                _schemes = new ObservableCollection<EntityScheme>();
                NameToEdit = Entities[0].Name;
                EditSelectedCountry = Entities[0].CountryOfIncorporation;
                EditSelectedScheme = Entities[0].Scheme;
                EditEntityId = Entities[0].EntityIdentifier;
                GridSelectedItem = Entities[0];
            }
            else
            {
                EditVisibilityy = Visibility.Collapsed;
            }
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }

        public bool CanExecuteDelete(object param)
        {
            // Delete needs a non-DPM document, at least one entity and a selected row.
            return _avm.CurrentDocument != null && !_avm.CurrentDocument.IsDPMDocument && Entities != null && Entities.Count > 0 && GridSelectedItem != null;
        }

        public void ExecuteDelete(object param)
        {
            // An entity marked as default is never removed; the user only sees a warning naming
            // it.
            if (GridSelectedItem.IsDefault)
            {
                var message = string.Format(Resources.EntityContextViewModelExecuteDeleteDefaultEntityContextMessage,
                    GridSelectedItem.Name);
                _messageService.ShowWarning(message);
            }
            else
            {
                // An entity counts as used when any tag refers to it, or when the report variable
                // filter returns it from the full entity list; either use blocks removal.
                var isUsedInTags = _avm.CurrentDocument.XbrlTags.Items.Select(p => p.EntityReference).Distinct().ToList()
                    .Contains(GridSelectedItem);
                var isUsedInReportVariables = _reportVariableItemUsageFilter
                    .FilterItemsUsedInReportVariables(Entities).Contains(GridSelectedItem);

                var isUsed = isUsedInTags || isUsedInReportVariables;

                if (isUsed)
                {
                    var message = string.Format(Resources.EntityContextViewModelExecuteDeleteUsedEntityContextMessage,
                        GridSelectedItem.Name);
                    _messageService.ShowWarning(message);
                }
                else
                {
                    Entities.Remove(GridSelectedItem);
                }
                // Whether or not the entity was removed, the grid selection moves to the first
                // entity, or is cleared with the edit panel hidden when none remain, and the
                // document is marked dirty.
                OnPropertyChanged(nameof(Entities));
                if (Entities.Count == 0)
                {
                    GridSelectedItem = null;
                    EditVisibilityy = Visibility.Collapsed;
                }
                else
                {
                    GridSelectedItem = Entities[0];
                }
                _avm.CurrentDocument.IsDirty = true;
            }
            // All three buttons are re-enabled on every path, including the default-entity
            // warning.
            DeleteButtonMode = true;
            EditButtonMode = true;
            AddButtonMode = true;
        }

        public bool CanExecuteEdit(object param)
        {
            // Edit needs a selected row, and no add or edit already in progress.
            return GridSelectedItem != null && !InEditMode && !InAddMode;
        }

        /// <summary>
        /// Enters edit mode and loads the selected entity into the edit form. InEditMode is set
        /// before the country, so the Schemes case first picks the list's first scheme, and the
        /// following scheme assignment replaces it with the entity's own scheme.
        /// </summary>
        public void ExecuteEdit(object param)
        {
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            InAddMode = false;
            InEditMode = true;
            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;

            EditUniqueId = GridSelectedItem.Id;
            NameToEdit = GridSelectedItem.Name;
            EditEntityId = GridSelectedItem.EntityIdentifier;
            // The country field is editable only when the document's author settings require XBRL
            // output.
            CanCountryOfIncorporationBeEditable = _avm.CurrentDocument.AuthorSettings.IsXbrlOutputRequired;
            EditSelectedCountry = (Country)GridSelectedItem.CountryOfIncorporation?.Clone();
            EditSelectedScheme = (EntityScheme) GridSelectedItem.Scheme?.Clone();
            OnPropertyChanged(nameof(EditSchemeUriEditEnabled));
            // Keeps a reference to the selected entity, not a copy; ExecuteCancelEdit can restore
            // from it because the entity is only written to in ExecuteSaveEdit.
            GridSelectedItemCopy = GridSelectedItem;
            EnableSelection = false;
        }

        public bool CanExecuteSaveEdit(object param)
        {
            return FormIsValid;
        }

        public void ExecuteSaveEdit(object param)
        {
            EnableSelection = true;
            // Finds the entity by the id loaded into the form; Single throws if no entity, or more
            // than one, carries that id.
            var entity = Entities.Where(entity => entity.Id == EditUniqueId).Single();
            // Only the name is trimmed; country and scheme are stored as clones of the form's
            // selections, or as null when none is selected.
            entity.Name = NameToEdit.Trim();
            entity.CountryOfIncorporation = (Country)EditSelectedCountry?.Clone();
            entity.Scheme = (EntityScheme)EditSelectedScheme?.Clone();
            entity.EntityIdentifier = EditEntityId;
            // Setting the selection reloads the edit form from the saved entity while InEditMode
            // is still true; the modes are cleared afterwards.
            GridSelectedItem = entity;
            InEditMode = false;
            InAddMode = false;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
            _avm.CurrentDocument.IsDirty = true;
            // Raises a domain event requesting an update of the extension root node name after the
            // entity has changed.
            DomainEvents
                .Raise(new UpdateExtensionRootNodeNameRequestedEvent());
        }

        public bool CanExecuteCancelEdit(object param)
        {
            return true;
        }

        /// <summary>
        /// Restores the edit form from the entity held in GridSelectedItemCopy, which still has its
        /// old values because nothing was written to it, then leaves edit mode. The country is
        /// restored before the scheme, as in ExecuteEdit.
        /// </summary>
        public void ExecuteCancelEdit(object param)
        {
            EnableSelection = true;
            EditUniqueId = GridSelectedItemCopy.Id;
            NameToEdit = GridSelectedItemCopy.Name;
            EditEntityId = GridSelectedItemCopy.EntityIdentifier;
            EditSelectedCountry = (Country)GridSelectedItemCopy.CountryOfIncorporation?.Clone();
            EditSelectedScheme = (EntityScheme) GridSelectedItemCopy.Scheme?.Clone();
            OnPropertyChanged(nameof(EditSchemeUriEditEnabled));
            GridSelectedItem = GridSelectedItemCopy;
            InEditMode = false;
            InAddMode = false;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }

        /// <summary>
        /// Per-property validation for IDataErrorInfo: returns the error message or null, and as a
        /// side effect updates the validity flag for that field. Only the fields of the active mode
        /// are checked; outside both modes every name returns null and the flags stay as they were.
        /// Each call raises FormIsValid, so anything bound to it reads the new combination.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = null;
                if (InEditMode)
                {
                    switch (propertyName)
                    {
                        case nameof(NameToEdit):
                            _nameValid = true;
                            // A name that is empty or only whitespace fails.
                            if (string.IsNullOrEmpty(_nameEdit.Trim()))
                            {
                                result = Resources.EntityContextViewModelNameToEditErrorMessage;
                                _nameValid = false;
                                break;
                            }
                            // editName is the name of the entity already using the typed name, or
                            // null if none; editedEntityName is the stored name of the entity
                            // being edited. With A (id 1) and B (id 2), keeping A while editing id
                            // 1 gives A and A, which is valid. Typing B gives B and A, so the loop
                            // runs and finds B with id 2. Typing C gives null and A, and the loop
                            // finds no clash.
                            var editName = Entities
                                .Where(entity => entity.Name == _nameEdit.Trim())
                                .Select(entity => entity.Name).SingleOrDefault();
                            var editedEntityName = Entities
                                .Where(entity => entity.Id == _editUniqueId)
                                .Select(entity => entity.Name).SingleOrDefault();
                            if (editedEntityName == editName)
                            {
                                _nameValid = true;
                                break;
                            }
                            // The loop stops at the first other entity with the same name, so the
                            // flag stays false and the message is kept.
                            foreach (var item in Entities)
                            {
                                if (item.Name == _nameEdit.Trim() && item.Id != _editUniqueId)
                                {
                                    result = Resources.EntityContextViewModelNameToEditAlreadyExistsErrorMessage;
                                    _nameValid = false;
                                    break;
                                }
                                else
                                    _nameValid = true;
                            }
                            break;
                            
                        // With Other, the scheme URI must pass UriHelper.IsUrl; with any other
                        // scheme it must equal the URI of a scheme in the current Schemes list. No
                        // selected scheme counts as valid.
                        case nameof(EditSelectedSchemeUri):
                            _urlValid = true;
                            if (_editSelectedScheme != null)
                            {
                                if (_editSelectedScheme.SchemeDescription ==
                                    "Other")
                                {
                                    if (!UriHelper.IsUrl(_editSelectedScheme.SchemeUri))
                                    {
                                        result = Resources.EntityContextViewModelInvalidUrlErrorMessage;
                                        _urlValid = false;
                                    }
                                }
                                else
                                {
                                    var matchingScheme = TryGetEntityScheme(EditSelectedScheme.SchemeUri);
                                    if (matchingScheme == null)
                                    {
                                        result = Resources.EntityContextViewModelInvalidUrlErrorMessage;
                                        _urlValid = false;
                                    }
                                }
                            }
                            break;
                        // The pattern comes from the selected scheme, or, when that scheme has
                        // none, from the scheme in Schemes with the same URI; without a selected
                        // scheme it comes from the grid row's scheme. GetErrorMessage falls back
                        // to a generic message when the scheme has none of its own.
                        case nameof(EditEntityId):
                            _idValid = true;
                            var editPattern = string.Empty;
                            var errorMessage = string.Empty;
                            if (EditSelectedScheme != null)
                            {
                                if (string.IsNullOrEmpty(EditSelectedScheme.Pattern))
                                {
                                    var schemeFromScheme = TryGetEntityScheme(EditSelectedScheme.SchemeUri);
                                    if (schemeFromScheme != null)
                                    {
                                        editPattern = schemeFromScheme.Pattern;
                                        errorMessage = GetErrorMessage(schemeFromScheme);
                                    }
                                }
                                else
                                {
                                    editPattern = EditSelectedScheme.Pattern;
                                    errorMessage = GetErrorMessage(EditSelectedScheme);
                                }
                            }
                            else
                            {
                                editPattern = GridSelectedItem.Scheme?.Pattern;
                                if (GridSelectedItem.Scheme != null)
                                    errorMessage = GetErrorMessage(GridSelectedItem.Scheme);
                            }
                            // An empty pattern accepts any identifier, including an empty one.
                            // Regex.IsMatch succeeds when the pattern matches anywhere in the
                            // identifier unless the pattern itself is anchored, so a pattern of
                            // [0-9]+ accepts ab1.
                            if (!string.IsNullOrEmpty(editPattern))
                            {
                                _idValid = Regex.IsMatch(EditEntityId, editPattern);
                                if (!_idValid)
                                    result = errorMessage;
                            }
                            break;
                    }
                }
                if (InAddMode)
                {
                    switch (propertyName)
                    {
                        // Empty or whitespace names fail; otherwise any existing entity whose name
                        // equals the trimmed input makes it a duplicate. There is no own-entity
                        // exception as in edit mode, since the new entity is not yet in the list.
                        case nameof(NameToAdd):
                            _nameValid = true;
                            if (string.IsNullOrEmpty(_nameAdd.Trim()))
                            {
                                result = Resources.EntityContextViewModelNameToAddEmptyErrorMessage;
                                _nameValid = false;
                                break;
                            }
                            var addName = Entities
                               .Where(entity => entity.Name == _nameAdd.Trim())
                               .Select(entity => entity.Name).SingleOrDefault();
                            if (addName == _nameAdd.Trim())
                            {
                                result = Resources.EntityContextViewModelNameToAddAlreadyExistsErrorMessage;
                                _nameValid = false;
                                break;
                            }
                            _nameValid = true;
                            break;
                        // In add mode only an Other scheme is checked, and only for being a URL;
                        // taxonomy schemes are not matched against Schemes here.
                        case nameof(SelectedSchemeUri):
                            _urlValid = true;
                            if (_selectedScheme?.SchemeDescription == "Other" && !UriHelper.IsUrl(_selectedScheme.SchemeUri))
                            {
                                result = Resources.EntityContextViewModelInvalidUrlErrorMessage;
                                _urlValid = false;
                            }
                            break;
                        // When the scheme has a pattern, an empty identifier fails and a non-empty
                        // one must match it, with the scheme's own ErrorMessage as the text.
                        // Without a pattern the only rule is that the identifier is not empty.
                        case nameof(EntityId):
                            _idValid = true;
                            var addPattern = SelectedScheme?.Pattern;
                            if (!string.IsNullOrEmpty(addPattern))
                            {
                                if (!string.IsNullOrEmpty(EntityId))
                                {
                                    _idValid = Regex.IsMatch(EntityId, addPattern);
                                }
                                else
                                {
                                    _idValid = false;
                                }
                                if (!_idValid)
                                    result = SelectedScheme.ErrorMessage;
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(_entityId))
                                {
                                    _idValid = false;
                                    result = Resources.EntityContextViewModelAddEntityIDEmptyErrorMessage;
                                }
                            }
                            break;
                    }
                }
                OnPropertyChanged(() => FormIsValid);
                return result;
            }
        }

        /// <summary>
        /// Looks up the taxonomy configuration for the document kind and returns the schemes of the
        /// first child labelled with the country name, or an empty sequence when no child matches
        /// or its Schemes is null.
        /// </summary>
        private IEnumerable<EntityScheme> GetCountrySchemes(string countryName)
        {
            var taxonomy = _taxonomyService.GetTaxonomyConfiguration(_avm.CurrentDocument.IsDPMDocument);
            var children = taxonomy.Children;
            var item = children.FirstOrDefault(i => i.Label == countryName);
            return item?.Schemes ?? Enumerable.Empty<EntityScheme>();
        }

        /// <summary>
        /// Exact, case-sensitive match on SchemeUri within the current Schemes list, so it only
        /// finds schemes already offered for the selected country plus Eea and Other; null when
        /// none match.
        /// </summary>
        private EntityScheme TryGetEntityScheme(string schemeUri)
        {
            return Schemes.FirstOrDefault(scheme => scheme.SchemeUri == schemeUri);
        }

        /// <summary>
        /// Prefers the scheme's own message, and falls back to the generic identifier message when
        /// that is null, empty or whitespace.
        /// </summary>
        private static string GetErrorMessage(EntityScheme scheme)
        {
            return string.IsNullOrWhiteSpace(scheme.ErrorMessage)
                ? Resources.EntityContextViewModelEditEntityIDEmptyErrorMessage
                : scheme.ErrorMessage;
        }

        /// <summary>
        /// Acts only for an ESEF-based current taxonomy and drops every scheme whose description
        /// lacks LEI, Eea and Other included unless their descriptions contain it. A null current
        /// taxonomy leaves the list unchanged.
        /// </summary>
        private void RemoveNonLeiSchemesIfNeeded()
        {
            if (_tvm.CurrentTaxonomy is null || !_tvm.CurrentTaxonomy.IsEsefBasedTaxonomy)
                return;
            // The query runs over a copied list, so removing from _schemes during the loop does
            // not disturb the enumeration.
            var schemes = _schemes.ToList();
            var schemesToRemove = schemes.Where(scheme => !scheme.SchemeDescription.Contains(LeiNamePart));
            foreach (var schemeToRemove in schemesToRemove)
                _schemes.Remove(schemeToRemove);
        }
    }
}
