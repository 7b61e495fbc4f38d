using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Common.Interfaces;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Unity;
using Data;
using Services.Application.Contracts.MessageService;
using Services.Contracts.Events;
using Services.Contracts.ReportVariables;
using TaxonomyData;
using TaxonomyData.Enums;

namespace GalveRia.PeriodContext
{
    /// <summary>
    ///   Context period management UI.
    /// </summary>
    public class PeriodContextViewModel : ViewModel, IDataErrorInfo
    {
        #region Constructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="PeriodContextViewModel" /> class.
        /// </summary>
        /// <param name="messageService"> The message service. </param>
        /// <param name="avm"> The avm. </param>
        /// <param name="reportVariableItemUsageFilter"> The report variable item usage filter. </param>
        public PeriodContextViewModel(IMessageService messageService,
                                      ApplicationMenuViewModel avm,
                                      IReportVariableItemUsageFilter reportVariableItemUsageFilter)
        {
            // Guard clauses for the injected services. Every command and most property getters
            // dereference _avm, so a null here would fail later and far from its cause.
            Ensure.That(avm, "avm")
                  .IsNotNull();
            Ensure.That(reportVariableItemUsageFilter, "reportVariableItemUsageFilter")
                  .IsNotNull();
            Ensure.That(messageService, "messageService")
                  .IsNotNull();
            Ensure.That(avm, "avm")
                  .IsNotNull();
            Ensure.That(reportVariableItemUsageFilter, "reportVariableItemUsageFilter")
                  .IsNotNull();

            // The add form starts hidden. EditVisibilityy is left at its default, which is
            // Visibility.Visible (value 0), so the edit panel shows first.
            AddVisibilityy = Visibility.Collapsed;

            _messageService = messageService;
            _avm = avm;
            _reportVariableItemUsageFilter = reportVariableItemUsageFilter;
            // The validity flags start true so the save commands can run before the indexer has
            // validated any field.
            _nameValid = true;
            _dateValid = true;
            _categoryValid = true;

            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;
            DeleteButtonMode = true;
            AddButtonMode = true;
            EditButtonMode = true;

            // This is set before InitialRowSelected, which sets PeriodTypeToEdit. That setter
            // clears and refills PeriodRoles through OnPropertyChanged, so PeriodRoles must
            // already exist at that point.
            PeriodRoleToAdd = PeriodRole.Default;
            PeriodRoles = new ObservableCollection<PeriodRole>(EnumHelper.AsList<PeriodRole>());
            // This fills the edit form from the first listed period. The commands below are
            // created afterwards, so nothing here depends on them.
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

        #endregion

        #region Logger

        /// <summary>
        ///   Gets or sets the logger.
        /// </summary>
        /// <value> The logger. </value>
        [Dependency]
        public GenericILog<PeriodContextViewModel> Logger
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        ///   Initials the row selected.
        /// </summary>
        public void InitialRowSelected()
        {
            // The count checked is the filtered list that Periods[0] reads. In a DPM document the
            // filtered list holds only the default instant periods.
            if (_avm.CurrentDocument != null && Periods.Count > 0)
            {
                // The first access to Periods here also builds and caches the filtered, sorted
                // list.
                NameToEdit = Periods[0]
                    .Name;
                PeriodCategoryToEdit = Periods[0]
                    .CategoryId;
                // Type must be set before Role. Setting PeriodTypeToEdit resets PeriodRoleToEdit
                // to the first role allowed for that type.
                PeriodTypeToEdit = Periods[0]
                    .Type;
                PeriodToEditStartDate = Periods[0]
                    .StartDate;
                if (PeriodTypeToEdit == PeriodType.Duration)
                {
                    // This is copied as a nullable value, so a Duration period without an end date
                    // leaves the field null.
                    PeriodToEditEndDate = Periods[0]
                        .EndDate;
                }
                else
                {
                    PeriodToEditEndDate = null;
                }
                // This restores the stored role after the type change has reset it.
                PeriodRoleToEdit = Periods[0]
                    .Role;
                GridSelectedItem = Periods[0];
            }
        }

        /// <summary>
        ///   Format data based on culture information of region
        /// </summary>
        public string ReportFormatCulture => _avm.ReportFormatCulture;

        /// <summary>
        ///   Gets or sets the add visibilityy.
        /// </summary>
        /// <value> The add visibilityy. </value>
        public Visibility AddVisibilityy
        {
            get => _addvisibilityy;
            set
            {
                _addvisibilityy = value;
                OnPropertyChanged("AddVisibilityy");
            }
        }

        /// <summary>
        ///   Gets or sets the edit visibilityy.
        /// </summary>
        /// <value> The edit visibilityy. </value>
        public Visibility EditVisibilityy
        {
            get => _editvisibilityy;
            set
            {
                _editvisibilityy = value;
                OnPropertyChanged("EditVisibilityy");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [in edit mode].
        /// </summary>
        /// <value> <c> true </c> if [in edit mode]; otherwise, <c> false </c> . </value>
        public bool InEditMode
        {
            get => _inEditMode;
            set
            {
                _inEditMode = value;
                OnPropertyChanged("InEditMode");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [in add mode].
        /// </summary>
        /// <value> <c> true </c> if [in add mode]; otherwise, <c> false </c> . </value>
        public bool InAddMode
        {
            get => _inAddMode;
            set
            {
                _inAddMode = value;
                OnPropertyChanged("InAddMode");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [delete button mode].
        /// </summary>
        /// <value> <c> true </c> if [delete button mode]; otherwise, <c> false </c> . </value>
        public bool DeleteButtonMode
        {
            get => _deleteButtonMode;
            set
            {
                _deleteButtonMode = value;
                OnPropertyChanged("DeleteButtonMode");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [edit button mode].
        /// </summary>
        /// <value> <c> true </c> if [edit button mode]; otherwise, <c> false </c> . </value>
        public bool EditButtonMode
        {
            get => _editButtonMode;
            set
            {
                _editButtonMode = value;
                OnPropertyChanged("EditButtonMode");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [add button mode].
        /// </summary>
        /// <value> <c> true </c> if [add button mode]; otherwise, <c> false </c> . </value>
        public bool AddButtonMode
        {
            // Adding is offered only when a document is open and it is not a DPM document,
            // whatever the stored flag says. The flag alone cannot re-enable the button.
            get => _addButtonMode && _avm.CurrentDocument != null && !_avm.CurrentDocument.IsDPMDocument;
            set
            {
                _addButtonMode = value;
                OnPropertyChanged("AddButtonMode");
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this instance is non DPM mode.
        /// </summary>
        public bool IsNonDPMMode
        {
            get
            {
                // With no document open, this counts as non-DPM mode.
                if (_avm.CurrentDocument == null)
                {
                    return true;
                }
                return !_avm.CurrentDocument.IsDPMDocument;
            }
        }

        /// <summary>
        ///   Gets the category IDS.
        /// </summary>
        /// <value> The category IDS. </value>
        public List<int> PeriodCategoryIDs => new List<int>
        {
            XbrlPeriod.PreviousPeriodCategoryId,
            XbrlPeriod.CurrentPeriodCategoryId
        };

        /// <summary>
        ///   Gets or sets the period category to add.
        /// </summary>
        /// <value> The period category to add. </value>
        public int _periodCategoryToAdd;

        /// <summary>
        ///   Gets or sets the period category to add.
        /// </summary>
        /// <value> The period category to add. </value>
        public int PeriodCategoryToAdd
        {
            get => _periodCategoryToAdd;
            set
            {
                _periodCategoryToAdd = value;
                OnPropertyChanged("PeriodCategoryToAdd");
            }
        }

        /// <summary>
        ///   Gets or sets the period type to add.
        /// </summary>
        /// <value> The period type to add. </value>
        public PeriodType PeriodTypeToAdd
        {
            get => _periodTypeToAdd;
            set
            {
                _periodTypeToAdd = value;
                // Changing the type re-raises PeriodToAddEndDate so its validation reruns.
                // End-date checks apply only to Duration.
                OnPropertyChanged("PeriodToAddEndDate");
                // Raising this name triggers the PeriodTypeToAdd case in OnPropertyChanged. That
                // case rebuilds PeriodRoles and resets PeriodRoleToAdd.
                OnPropertyChanged("PeriodTypeToAdd");
            }
        }

        /// <summary>
        ///   Gets or sets the period role to add.
        /// </summary>
        /// <value> The period role to add. </value>
        public PeriodRole _periodRoleToAdd;

        /// <summary>
        ///   Gets or sets the period role to add.
        /// </summary>
        /// <value> The period role to add. </value>
        public PeriodRole PeriodRoleToAdd
        {
            get => _periodRoleToAdd;
            set
            {
                _periodRoleToAdd = value;
                OnPropertyChanged("PeriodRoleToAdd");
            }
        }

        /// <summary>
        ///   Gets or sets the name to add.
        /// </summary>
        /// <value> The name to add. </value>
        public string NameToAdd
        {
            get => _nameAdd;
            set
            {
                // The name is trimmed on every assignment, so a name made only of spaces becomes
                // empty and fails validation. Assigning null throws NullReferenceException.
                _nameAdd = value.Trim();
                OnPropertyChanged("NameToAdd");
            }
        }

        /// <summary>
        ///   Gets or sets the period to add start date.
        /// </summary>
        /// <value> The period to add start date. </value>
        public DateTime PeriodToAddStartDate
        {
            get => _periodToAddStartDate;
            set
            {
                _periodToAddStartDate = value;
                OnPropertyChanged("PeriodToAddStartDate");
                // Start and end are validated against each other, so a start change re-raises the
                // end date too.
                OnPropertyChanged("PeriodToAddEndDate");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [end date is enabled].
        /// </summary>
        /// <value> <c> true </c> if [end date is enabled]; otherwise, <c> false </c> . </value>
        public bool EndDateIsEnabled
        {
            get => _endDateIsEnabled;
            set
            {
                _endDateIsEnabled = value;

                OnPropertyChanged("EndDateIsEnabled");
            }
        }

        /// <summary>
        ///   Gets or sets the period to add end date.
        /// </summary>
        /// <value> The period to add end date. </value>
        public DateTime PeriodToAddEndDate
        {
            get => _periodToAddEndDate;
            set
            {
                _periodToAddEndDate = value;

                OnPropertyChanged("PeriodToAddEndDate");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [edit category is enabled].
        /// </summary>
        /// <value> <c> true </c> if [edit category is enabled]; otherwise, <c> false </c> . </value>
        public bool EditCategoryIsEnabled
        {
            get => _editCategoryIsEnabled;
            set
            {
                _editCategoryIsEnabled = value;
                OnPropertyChanged("EditCategoryIsEnabled");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [edit type is enabled].
        /// </summary>
        /// <value> <c> true </c> if [edit type is enabled]; otherwise, <c> false </c> . </value>
        public bool EditTypeIsEnabled
        {
            get => _editTypeIsEnabled;
            set
            {
                _editTypeIsEnabled = value;
                OnPropertyChanged("EditTypeIsEnabled");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [edit role is enabled].
        /// </summary>
        /// <value> <c> true </c> if [edit role is enabled]; otherwise, <c> false </c> . </value>
        public bool EditRoleIsEnabled
        {
            get => _editRoleIsEnabled;
            set
            {
                _editRoleIsEnabled = value;
                OnPropertyChanged("EditRoleIsEnabled");
            }
        }

        /// <summary>
        ///   Gets or sets the period to edit Id.
        /// </summary>
        /// <value> The period to edit Id. </value>
        public string PeriodToEditUniqueId
        {
            get => _periodToEditUniqueId;
            set
            {
                _periodToEditUniqueId = value;
                OnPropertyChanged("PeriodToEditUniqueId");
            }
        }

        /// <summary>
        ///   Gets or sets the period category to edit.
        /// </summary>
        /// <value> The period category to edit. </value>
        public int _periodCategoryToEdit;

        /// <summary>
        ///   Gets or sets the period category to edit.
        /// </summary>
        /// <value> The period category to edit. </value>
        public int PeriodCategoryToEdit
        {
            get => _periodCategoryToEdit;
            set
            {
                _periodCategoryToEdit = value;
                OnPropertyChanged("PeriodCategoryToEdit");
            }
        }

        /// <summary>
        ///   Gets or sets the period type to edit.
        /// </summary>
        /// <value> The period type to edit. </value>
        public PeriodType PeriodTypeToEdit
        {
            get => _periodTypeToEdit;
            set
            {
                _periodTypeToEdit = value;
                // Changing the type re-raises PeriodToEditEndDate so its validation reruns.
                OnPropertyChanged("PeriodToEditEndDate");
                // Raising this runs the PeriodTypeToEdit case in OnPropertyChanged, which
                // overwrites PeriodRoleToEdit. Assign the role after the type.
                OnPropertyChanged("PeriodTypeToEdit");
            }
        }

        /// <summary>
        ///   Gets or sets the period role to edit.
        /// </summary>
        /// <value> The period role to edit. </value>
        public PeriodRole _periodRoleToEdit;

        /// <summary>
        ///   Gets or sets the period role to edit.
        /// </summary>
        /// <value> The period role to edit. </value>
        public PeriodRole PeriodRoleToEdit
        {
            get => _periodRoleToEdit;
            set
            {
                _periodRoleToEdit = value;
                OnPropertyChanged("PeriodRoleToEdit");
            }
        }

        /// <summary>
        ///   Gets or sets the name to edit.
        /// </summary>
        /// <value> The name to edit. </value>
        public string NameToEdit
        {
            get => _nameEdit;
            set
            {
                // This is trimmed like NameToAdd. A null assignment throws.
                _nameEdit = value.Trim();
                OnPropertyChanged("NameToEdit");
            }
        }

        /// <summary>
        ///   Gets or sets the period to edit start date.
        /// </summary>
        /// <value> The period to edit start date. </value>
        public DateTime PeriodToEditStartDate
        {
            get => _periodToEditStartDate;
            set
            {
                _periodToEditStartDate = value;
                OnPropertyChanged("PeriodToEditStartDate");
                // The end date is re-raised so its cross-field check reruns.
                OnPropertyChanged("PeriodToEditEndDate");
            }
        }

        /// <summary>
        ///   Gets or sets the period to edit end date.
        /// </summary>
        /// <value> The period to edit end date. </value>
        public DateTime? PeriodToEditEndDate
        {
            get => _periodToEditEndDate;
            set
            {
                _periodToEditEndDate = value;
                OnPropertyChanged("PeriodToEditEndDate");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [is default period].
        /// </summary>
        /// <value> <c> true </c> if [is default period]; otherwise, <c> false </c> . </value>
        public bool IsDefaultPeriod
        {
            get => _isDefaultPeriod;
            set
            {
                _isDefaultPeriod = value;
                OnPropertyChanged("IsDefaultPeriod");
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether [enable selection].
        /// </summary>
        /// <value> <c> true </c> if [enable selection]; otherwise, <c> false </c> . </value>
        public bool EnableSelection
        {
            get => _EnableSelection;
            set
            {
                _EnableSelection = value;
                OnPropertyChanged("EnableSelection");
            }
        }

        /// <summary>
        ///   Gets or sets the grid selected item.
        /// </summary>
        /// <value> The grid selected item. </value>
        public XbrlPeriod GridSelectedItem
        {
            get => _gridSelectedItem;
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
            }
        }

        /// <summary>
        ///   Gets or sets the grid selected item.
        /// </summary>
        /// <value> The grid selected item. </value>
        public XbrlPeriod GridSelectedItemCopy
        {
            get => _gridSelectedItemcopy;
            set
            {
                _gridSelectedItemcopy = value;
                OnPropertyChanged("GridSelectedItemCopy");
            }
        }

        /// <summary>
        ///   Gets a value indicating whether [form is valid].
        /// </summary>
        /// <value> <c> true </c> if [form is valid]; otherwise, <c> false </c> . </value>
        public bool FormIsValid => _nameValid & _dateValid & _categoryValid;

        /// <summary>
        ///   Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <value> The error. </value>
        public string Error => null;

        /// <summary>
        ///   Gets or sets the _period.
        /// </summary>
        /// <value> The periods. </value>
        public ObservableCollection<XbrlPeriod> Periods
        {
            // The list is built once on first read and cached. DPM documents show only default
            // instant periods of category 2 with role Period, which is the same test
            // UpdateReportDateIfNeeded uses to find the default period. Other documents show every
            // period, ordered by category descending, then by role description descending.
            get => _periods ?? (_periods = _avm.CurrentDocument.IsDPMDocument
                                               ? new ObservableCollection<XbrlPeriod>(
                                                    _avm.CurrentDocument.Periods.Where(
                                                        p => p.EndDate == null && p.IsDefault
                                                             && p.CategoryId == XbrlPeriod.CurrentPeriodCategoryId
                                                             && p.Role == PeriodRole.Period
                                                             && p.Type == PeriodType.Instant))
                                               : new ObservableCollection<XbrlPeriod>(
                                                     from p in _avm.CurrentDocument.Periods
                                                     orderby p.CategoryId descending, p.Role.GetDescription()
                                                     descending
                                                     select p));
            set
            {
                _periods = value;
                OnPropertyChanged("Periods");
            }
        }

        /// <summary>
        ///   Gets the period types.
        /// </summary>
        /// <value> The period types. </value>
        public ObservableCollection<PeriodType> PeriodTypes
            => new ObservableCollection<PeriodType>(EnumHelper.AsList<PeriodType>());

        /// <summary>
        ///   The period roles.
        /// </summary>
        private ObservableCollection<PeriodRole> _periodRoles;

        /// <summary>
        ///   Gets or sets the period roles.
        /// </summary>
        /// <value> The period roles. </value>
        public ObservableCollection<PeriodRole> PeriodRoles
        {
            get => _periodRoles;
            set
            {
                _periodRoles = value;
                OnPropertyChanged("PeriodRoles");
            }
        }

        /// <summary>
        ///   Gets or sets the add command.
        /// </summary>
        public ICommand AddCommand
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the save add command.
        /// </summary>
        public ICommand SaveAddCommand
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the cancel add command.
        /// </summary>
        public ICommand CancelAddCommand
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the delete command.
        /// </summary>
        public ICommand DeleteCommand
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the edit command.
        /// </summary>
        public ICommand EditCommand
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the save edit command.
        /// </summary>
        public ICommand SaveEditCommand
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the cancel edit command.
        /// </summary>
        public ICommand CancelEditCommand
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the close command.
        /// </summary>
        public ICommand CloseCommand
        {
            get;
            set;
        }
        /// <summary>
        ///   Raises the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Each command and property change is routed through this override. Certain property
            // names cause other state to be updated before the base class notifies listeners.
            switch (e.PropertyName)
            {
                // These two cases react only if a caller raises the command names as property
                // names.
                case "AddCommand":
                    EditVisibilityy = Visibility.Collapsed;
                    AddVisibilityy = Visibility.Visible;
                    InAddMode = true;
                    break;
                case "EditCommand":
                    AddVisibilityy = Visibility.Collapsed;
                    EditVisibilityy = Visibility.Visible;
                    break;
                case "PeriodTypeToAdd":
                    // End date is editable only for Duration periods.
                    EndDateIsEnabled = _periodTypeToAdd == PeriodType.Duration;
                    // The shared PeriodRoles list is rebuilt in place, so the add and edit forms
                    // see the same role choices.
                    PeriodRoles.Clear();
                    if (_periodTypeToAdd == PeriodType.Instant)
                    {
                        PeriodRoles.Add(PeriodRole.Depreciation);
                        PeriodRoles.Add(PeriodRole.Period);
                        PeriodRoles.Add(PeriodRole.Amortization);

                        // This is raised explicitly after refilling the list, before selecting a
                        // role, so the role combo box holds the new items when the selection
                        // arrives.
                        OnPropertyChanged("PeriodRoles");
                        // Instant periods offer Depreciation, Period and Amortization when adding,
                        // and Depreciation is preselected.
                        PeriodRoleToAdd = PeriodRole.Depreciation;
                    }
                    else
                    {
                        PeriodRoles.Add(PeriodRole.Amortization);
                        OnPropertyChanged("PeriodRoles");
                        // Duration periods offer only Amortization.
                        PeriodRoleToAdd = PeriodRole.Amortization;
                    }
                    break;
                case "PeriodTypeToEdit":
                    // When editing, an Instant period offers only Depreciation and Period. Setting
                    // the type therefore discards any role assigned earlier.
                    // End date is editable only for Duration periods.
                    EndDateIsEnabled = _periodTypeToEdit == PeriodType.Duration;
                    PeriodRoles.Clear();
                    if (_periodTypeToEdit == PeriodType.Instant)
                    {
                        PeriodRoles.Add(PeriodRole.Depreciation);
                        PeriodRoles.Add(PeriodRole.Period);
                        OnPropertyChanged("PeriodRoles");
                        PeriodRoleToEdit = PeriodRole.Depreciation;
                    }
                    else
                    {
                        PeriodRoles.Add(PeriodRole.Amortization);
                        OnPropertyChanged("PeriodRoles");
                        PeriodRoleToEdit = PeriodRole.Amortization;
                    }
                    break;
                case "GridSelectedItem":

                    // A null selection, for example after the last period is deleted, leaves the
                    // edit form as it was.
                    if (GridSelectedItem != null)
                    {
                        PeriodToEditUniqueId = GridSelectedItem.Id;
                        NameToEdit = GridSelectedItem.Name;
                        PeriodCategoryToEdit = GridSelectedItem.CategoryId;
                        // Type is set before Role so the role reset triggered by the type change
                        // is overwritten with the stored role.
                        PeriodTypeToEdit = GridSelectedItem.Type;
                        PeriodRoleToEdit = GridSelectedItem.Role;
                        PeriodToEditStartDate = GridSelectedItem.StartDate;
                        if (PeriodTypeToEdit == PeriodType.Duration)
                        {
                            // This is copied as a nullable value, so a Duration period without an
                            // end date leaves the field null instead of throwing.
                            PeriodToEditEndDate = GridSelectedItem.EndDate;
                        }
                        else
                        {
                            PeriodToEditEndDate = null;
                        }
                    }
                    break;
            }
            // The base notification is raised after the dependent state is updated, so listeners
            // see the final values.
            base.OnPropertyChanged(e);
        }

        /// <summary>
        ///   Raises the request close.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        /// <summary>
        ///   Determines whether this instance [can execute close] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute close] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteClose(object param)
            => true;

        /// <summary>
        ///   Executes the close.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteClose(object param)
            => RequestClose.Raise(this, new EventArgs());

        /// <summary>
        ///   Determines whether this instance [can execute add] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute add] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteAdd(object param)
            => !InAddMode && !InEditMode && _avm.CurrentDocument != null && !_avm.CurrentDocument.IsDPMDocument;

        /// <summary>
        ///   Executes the add.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteAdd(object param)
        {
            // Entering add mode locks the grid and the other buttons until Save or Cancel.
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

        /// <summary>
        ///   Resets the add form.
        /// </summary>
        private void ResetAddForm()
        {
            // The type is set first. Its change handler rebuilds PeriodRoles, and the role is then
            // chosen below for that type.
            PeriodTypeToAdd = PeriodType.Duration;
            EndDateIsEnabled = true;
            NameToAdd = string.Empty;
            // PeriodTypeToAdd was just set to Duration, so this always selects Amortization.
            PeriodRoleToAdd = PeriodTypeToAdd == PeriodType.Instant ? PeriodRole.Depreciation : PeriodRole.Amortization;
            // The default category for a new period is 2.
            PeriodCategoryToAdd = XbrlPeriod.CurrentPeriodCategoryId;
            var now = DateTime.Now;
            // The default is the current calendar year. For year Y, the end is 31 Dec Y and the
            // start is 31 Dec Y minus one year plus one day, which is 1 Jan Y.
            PeriodToAddEndDate = new DateTime(now.Year, 12, 31);
            var date = PeriodToAddEndDate;
            date = date.AddYears(-1);
            // The start is set after the end so the start/end re-raise checks the final pair.
            PeriodToAddStartDate = date.AddDays(1);
        }

        /// <summary>
        ///   Determines whether this instance [can execute save add] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute save add] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteSaveAdd(object param)
            => FormIsValid;

        /// <summary>
        ///   Executes the save add.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteSaveAdd(object param)
        {
            var newItem = new XbrlPeriod();
            newItem.CategoryId = PeriodCategoryToAdd;
            newItem.Name = NameToAdd;
            newItem.Role = PeriodRoleToAdd;
            newItem.StartDate = PeriodToAddStartDate;
            newItem.Type = PeriodTypeToAdd;
            // Only Duration periods get an end date. Instant periods keep EndDate null.
            if (PeriodTypeToAdd == PeriodType.Duration)
            {
                newItem.EndDate = PeriodToAddEndDate;
            }
            // This adds to the cached backing list directly, which the Periods getter built when
            // it was first read.
            _periods.Add(newItem);

            // We need this smoke and magic to avoid the reset of selections. Sigh.
            var addedItems = _periods.Except(_avm.CurrentDocument.Periods);
            var removedItems = _avm.CurrentDocument.Periods.Except(_periods);

            _avm.CurrentDocument.Periods.RemoveRange(removedItems);
            _avm.CurrentDocument.Periods.AddRange(addedItems);

            // This notifies by name without replacing the collection, so the grid keeps its items.
            OnPropertyChanged("Periods");
            InAddMode = false;
            InEditMode = false;
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;

            EnableSelection = true;
            // The new period becomes the selection, which fills the edit form through the
            // GridSelectedItem case.
            GridSelectedItem = newItem;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
            // This marks the document as changed so the new period is saved.
            _avm.CurrentDocument.IsDirty = true;
        }

        /// <summary>
        ///   Determines whether this instance [can execute cancel add] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute cancel add] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteCancelAdd(object param)
            => true;

        /// <summary>
        ///   Executes the cancel add.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteCancelAdd(object param)
        {
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;

            InAddMode = false;
            InEditMode = false;


            // This repeats the reset in ResetAddForm, so the next add starts from the same
            // defaults.
            PeriodTypeToAdd = PeriodType.Duration;
            EndDateIsEnabled = true;
            NameToAdd = string.Empty;
            PeriodCategoryToAdd = XbrlPeriod.CurrentPeriodCategoryId;
            var now = DateTime.Now;
            PeriodToAddEndDate = new DateTime(now.Year, 12, 31);
            var date = PeriodToAddEndDate;
            date = date.AddYears(-1);
            PeriodToAddStartDate = date.AddDays(1);
            // The selection returns to the first listed period. With no periods there is nothing
            // to edit, and the edit panel is hidden.
            if (Periods.Count > 0)
            {
                PeriodToEditUniqueId = Periods[0]
                    .Id;
                NameToEdit = Periods[0]
                    .Name;
                PeriodCategoryToEdit = Periods[0]
                    .CategoryId;
                // Type is set before Role, as elsewhere, so the stored role survives the type
                // change.
                PeriodTypeToEdit = Periods[0]
                    .Type;
                PeriodRoleToEdit = Periods[0]
                    .Role;
                PeriodToEditStartDate = Periods[0]
                    .StartDate;
                PeriodToEditEndDate = PeriodTypeToEdit != PeriodType.Duration
                                          ? null
                                          : Periods[0]
                                              .EndDate;
                GridSelectedItem = Periods[0];
            }
            else
            {
                EditVisibilityy = Visibility.Collapsed;
            }

            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }

        /// <summary>
        ///   Determines whether this instance [can execute delete] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute delete] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteDelete(object param)
            => _avm.CurrentDocument != null && !_avm.CurrentDocument.IsDPMDocument
               && Periods != null && Periods.Count > 0 && GridSelectedItem != null;

        /// <summary>
        ///   Executes the delete.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteDelete(object param)
        {
            //this scenario will become critical if the user tries to delete the Default Period
            if (GridSelectedItem.IsDefault)
            {
                _messageService.ShowWarning(
                    string.Format(Properties.Resources.PeriodContextViewModelDefaultPeriodDeleteMessage,
                        GridSelectedItem.Name));
            }
            else
            {
                // Periods referenced by any tag cannot be deleted. Distinct only reduces the list
                // to search.
                var tagPeriods =
                    _avm.CurrentDocument.XbrlTags.Items.Select(p => p.PeriodReference)
                        .Distinct()
                        .ToList();
                // Periods used in report variables cannot be deleted either.
                var isItemUsedInReportVariables =
                    _reportVariableItemUsageFilter.FilterItemsUsedInReportVariables(Periods)
                        .Contains(GridSelectedItem);


                if (tagPeriods.Contains(GridSelectedItem) || isItemUsedInReportVariables)
                {
                    _messageService.ShowWarning(
                        string.Format(Properties.Resources.PeriodContextViewModelExistingPeriodDeleteMessage,
                            GridSelectedItem.Name));
                }
                else
                {
                    // The period is removed from both the document list and the cached view list,
                    // because they are separate collections.
                    _avm.CurrentDocument.Periods.Remove(GridSelectedItem);
                    Periods.Remove(GridSelectedItem);
                    _avm.CurrentDocument.IsDirty = true;
                }
                OnPropertyChanged("Periods");
                // After a delete, or a refused delete, the selection moves to the first period.
                // With none left, the edit panel is hidden and nothing is selected.
                if (Periods.Count == 0)
                {
                    GridSelectedItem = null;
                    EditVisibilityy = Visibility.Collapsed;
                }
                else
                {
                    GridSelectedItem = Periods[0];
                }
            }
            // The buttons are re-enabled on every path, including the warning paths.
            DeleteButtonMode = true;
            EditButtonMode = true;
            AddButtonMode = true;
        }

        /// <summary>
        ///   Determines whether this instance [can execute edit] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute edit] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteEdit(object param)
            => GridSelectedItem != null && !InEditMode && !InAddMode;

        /// <summary>
        ///   Executes the edit.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteEdit(object param)
        {
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            InAddMode = false;
            InEditMode = true;
            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;

            // For the default period only name and dates can change. Category, type and role stay
            // locked.
            if (GridSelectedItem.IsDefault)
            {
                EditCategoryIsEnabled = false;
                EditTypeIsEnabled = false;
                EditRoleIsEnabled = false;
            }
            else
            {
                EditCategoryIsEnabled = true;
                EditTypeIsEnabled = true;
                EditRoleIsEnabled = true;
            }

            PeriodToEditUniqueId = GridSelectedItem.Id;
            NameToEdit = GridSelectedItem.Name;
            PeriodCategoryToEdit = GridSelectedItem.CategoryId;
            // Type is set before Role so the stored role survives the role reset in the type
            // change handler.
            PeriodTypeToEdit = GridSelectedItem.Type;
            PeriodRoleToEdit = GridSelectedItem.Role;
            PeriodToEditStartDate = GridSelectedItem.StartDate;

            if (PeriodTypeToEdit == PeriodType.Duration)
            {
                // This is copied as a nullable value, so a Duration period without an end date
                // leaves the field null.
                PeriodToEditEndDate = GridSelectedItem.EndDate;
                EndDateIsEnabled = true;
            }
            else
            {
                PeriodToEditEndDate = null;
                EndDateIsEnabled = false;
            }

            // This keeps a reference to the period being edited. The form fields, not the period,
            // hold the unsaved values, so Cancel can refill them from it.
            GridSelectedItemCopy = GridSelectedItem;
            // The grid is locked so the selection cannot change during an edit.
            EnableSelection = false;
        }

        /// <summary>
        ///   Determines whether this instance [can execute save edit] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute save edit] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteSaveEdit(object param)
            => FormIsValid;

        /// <summary>
        ///   Executes the save edit.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteSaveEdit(object param)
        {
            EnableSelection = true;
            // Every document period with the edited Id is updated. Instant periods get EndDate
            // cleared.
            _avm.CurrentDocument.Periods.Where(period => period.Id == PeriodToEditUniqueId)
                .ToList()
                .ForEach(p =>
                         {
                             p.Name = NameToEdit;
                             p.Type = PeriodTypeToEdit;
                             p.CategoryId = PeriodCategoryToEdit;
                             p.Role = PeriodRoleToEdit;
                             p.StartDate = PeriodToEditStartDate;
                             p.EndDate = PeriodTypeToEdit == PeriodType.Duration ? PeriodToEditEndDate : null;
                         });

            // Single throws if the view list holds no period, or more than one period, with this
            // Id.
            var entity = Periods.Where(period => period.Id == PeriodToEditUniqueId)
                .Single();

            OnPropertyChanged(() => Periods);

            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            // Reselecting reloads the edit form from the saved values.
            GridSelectedItem = entity;
            InEditMode = false;
            InAddMode = false;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
            _avm.CurrentDocument.IsDirty = true;

            // This runs after the period is updated, so the report date takes the new start date.
            UpdateReportDateIfNeeded();
            // Other parts of the application are notified through the domain event after the save.
            DomainEvents.Raise(new UpdateExtensionRootNodeNameRequestedEvent());
        }

        /// <summary>
        ///   Determines whether this instance [can execute cancel edit] the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute cancel edit] the specified param; otherwise, <c>false</c> .
        /// </returns>
        public bool CanExecuteCancelEdit(object param)
            => true;

        /// <summary>
        ///   Executes the cancel edit.
        /// </summary>
        /// <param name="param">The param.</param>
        public void ExecuteCancelEdit(object param)
        {
            EnableSelection = true;
            // The form is refilled from the reference taken in ExecuteEdit. The period itself was
            // not changed during the edit.
            PeriodToEditUniqueId = GridSelectedItemCopy.Id;
            NameToEdit = GridSelectedItemCopy.Name;
            PeriodCategoryToEdit = GridSelectedItemCopy.CategoryId;
            // Type is set before Role so the stored role is kept.
            PeriodTypeToEdit = GridSelectedItemCopy.Type;
            PeriodRoleToEdit = GridSelectedItemCopy.Role;
            PeriodToEditStartDate = GridSelectedItemCopy.StartDate;

            if (PeriodTypeToEdit == PeriodType.Duration)
            {
                // This is copied as a nullable value, so a Duration period without an end date
                // leaves the field null.
                PeriodToEditEndDate = GridSelectedItemCopy.EndDate;
            }
            GridSelectedItem = GridSelectedItemCopy;
            InEditMode = false;
            InAddMode = false;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }

        /// <summary>
        ///   Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="propertyName"> Name of the property. </param>
        /// <returns> Error message </returns>
        public string this[string propertyName]
        {
            // This is the IDataErrorInfo indexer that WPF calls for each bound property. Besides
            // returning the message, it updates the shared validity flags that FormIsValid reads.
            get
            {
                string error = null;

                // Only the form that is open is validated. Outside both modes every field reports
                // no error.
                if (InEditMode)
                {
                    switch (propertyName)
                    {
                        case "NameToEdit":
                            // Each check first resets its flag to true, so fixing a field clears
                            // its earlier failure.
                            _nameValid = true;

                            if (string.IsNullOrEmpty(_nameEdit))
                            {
                                error = Properties.Resources.PeriodContextViewModelNameToEditEmptyErrorMessage;
                                _nameValid = false;
                            }
                            break;
                        case "PeriodToEditStartDate":
                            {
                                // _dateValid is shared by the start and end checks. The end check
                                // keeps a start failure, but this check can reset an end failure.
                                _dateValid = true;
                                //If it is in DPM mode thing check for not valid dates can be skipped
                                if (_avm.CurrentDocument.IsDPMDocument)
                                {
                                    break;
                                }
                                // The first test uses the parse result from
                                // RaiseEditStartDateChanged. The second uses the start-after-end
                                // check, and its message wins when both fail.
                                if (!_IsValidPeriodToEditStartDate)
                                {
                                    _dateValid = false;
                                    error = Properties.Resources.PeriodContextViewModelValidDateErrorMessage;
                                }
                                if (!_IsValidDateAndFormatEditStartDate)
                                {
                                    _dateValid = false;
                                    error =
                                        Properties.Resources.PeriodContextViewModelPeriodToEditEndDateInValidErrorMessage;
                                }
                            }

                            break;
                        case "PeriodToEditEndDate":
                            {
                                _dateValid = _avm.CurrentDocument.IsDPMDocument
                                             || (_IsValidPeriodToEditStartDate && _IsValidDateAndFormatEditStartDate);
                                //If it is in DPM mode thing check for not valid dates can be skipped
                                if (_avm.CurrentDocument.IsDPMDocument
                                    || PeriodTypeToEdit == PeriodType.Instant)
                                {
                                    break;
                                }
                                if (!_IsValidPeriodToEditEndDate || _periodToEditEndDate == null)
                                {
                                    _dateValid = false;
                                    error = Properties.Resources.PeriodContextViewModelValidDateErrorMessage;
                                }
                                if (!_IsValidDateAndFormatEditEndDate)
                                {
                                    _dateValid = false;
                                    error =
                                        Properties.Resources.PeriodContextViewModelPeriodToEditEndDateInValidErrorMessage;
                                }
                            }

                            break;
                        case "PeriodCategoryToEdit":
                            _categoryValid = true;

                            // Only negative categories are rejected.
                            if (_periodCategoryToEdit < 0)
                            {
                                error = Properties.Resources.PeriodContextViewModelPeriodCategoryToEditEmptyErrorMessage;
                                _categoryValid = false;
                            }
                            break;
                    }
                }

                // This is a separate if, not else. Each mode validates its own property names.
                if (InAddMode)
                {
                    switch (propertyName)
                    {
                        case "NameToAdd":
                            _nameValid = true;

                            if (string.IsNullOrEmpty(_nameAdd))
                            {
                                error = Properties.Resources.PeriodContextViewModelNameToAddEmptyErrorMessage;
                                _nameValid = false;
                            }
                            break;
                        case "PeriodToAddStartDate":
                            {
                                _dateValid = true;
                                // The parse result is checked first. The ordering check then
                                // overwrites the message when both fail.
                                if (!_IsValidPeriodToAddStartDate)
                                {
                                    _dateValid = false;
                                    error = Properties.Resources.PeriodContextViewModelValidDateErrorMessage;
                                }
                                if (!_IsValidDateAndFormatAddStartDate)
                                {
                                    _dateValid = false;
                                    error =
                                        Properties.Resources.PeriodContextViewModelPeriodToAddEndDateInValidErrorMessage;
                                }
                            }

                            break;
                        case "PeriodToAddEndDate":
                            {
                                _dateValid = true;

                                // If "Type" is NOT "Period Start" i.e "Duration",only then validation check for End date can be done,otherwise there is no need to do End date validation as we hide the End date textbox if "Period Start" is selected as Type of the period
                                if (PeriodTypeToAdd != PeriodType.Duration)
                                {
                                    break;
                                }
                                if (!_IsValidPeriodToAddEndDate)
                                {
                                    _dateValid = false;
                                    error = Properties.Resources.PeriodContextViewModelValidDateErrorMessage;
                                }
                                if (!_IsValidDateAndFormatAddEndDate)
                                {
                                    _dateValid = false;
                                    error =
                                        Properties.Resources.PeriodContextViewModelPeriodToAddEndDateInValidErrorMessage;
                                }
                            }

                            break;
                        case "PeriodCategoryToAdd":
                            _categoryValid = true;

                            // Only negative categories are rejected.
                            if (_periodCategoryToAdd < 0)
                            {
                                error = Properties.Resources.PeriodContextViewModelPeriodCategoryToAddEmptyErrorMessage;
                                _categoryValid = false;
                            }
                            break;
                    }
                }

                // FormIsValid is raised after every lookup so the save commands re-query
                // CanExecute with the new flags.
                OnPropertyChanged(() => FormIsValid);
                return error;
            }
        }

        /// <summary>
        ///   Raises the edit start date changed.
        /// </summary>
        /// <param name="isValidDate"> if set to <c> true </c> [is valid date]. </param>
        public void RaiseEditStartDateChanged(bool isValidDate)
        {
            // This records only whether the text parsed as a date, then re-runs validation.
            _IsValidPeriodToEditStartDate = isValidDate;
            OnPropertyChanged("PeriodToEditStartDate");
        }

        /// <summary>
        ///   Raises the edit start date changed.
        /// </summary>
        /// <param name="isValidDate"> if set to <c> true </c> [is valid date]. </param>
        /// <param name="enteredDate"> The entered date. </param>
        public void RaiseEditStartDateChanged(bool isValidDate, DateTime enteredDate)
        {
            // The entered date is compared with the stored end date. A start later than the end is
            // invalid.
            _IsValidPeriodToEditStartDate = isValidDate;
            if (isValidDate)
            {
                if (_periodToEditEndDate != null && _periodToEditEndDate < enteredDate)
                {
                    _IsValidDateAndFormatEditStartDate = false;
                }
                else
                {
                    // A valid ordering clears the flags on both fields, so an earlier end-date
                    // failure caused by the same conflict also clears.
                    _IsValidDateAndFormatEditStartDate = _IsValidDateAndFormatEditEndDate = true;
                }
            }
            OnPropertyChanged("PeriodToEditStartDate");
            if (_IsValidDateAndFormatEditStartDate)
            {
                // The end date is revalidated only when the pair is valid, so its stale error
                // disappears.
                OnPropertyChanged("PeriodToEditEndDate");
            }
        }

        /// <summary>
        ///   Raises the edit end date changed.
        /// </summary>
        /// <param name="isValidDate"> if set to <c> true </c> [is valid date]. </param>
        public void RaiseEditEndDateChanged(bool isValidDate)
        {
            _IsValidPeriodToEditEndDate = isValidDate;
            OnPropertyChanged("PeriodToEditEndDate");
        }

        /// <summary>
        ///   Raises the edit end date changed.
        /// </summary>
        /// <param name="isValidDate"> if set to <c> true </c> [is valid date]. </param>
        /// <param name="enteredDate"> The entered date. </param>
        public void RaiseEditEndDateChanged(bool isValidDate, DateTime enteredDate)
        {
            _IsValidPeriodToEditEndDate = isValidDate;
            if (isValidDate)
            {
                // An end earlier than the stored start is invalid. Equal dates are allowed.
                if (_periodToEditStartDate > enteredDate)
                {
                    _IsValidDateAndFormatEditEndDate = false;
                }
                else
                {
                    // A valid ordering clears both flags, because fixing either date resolves the
                    // conflict.
                    _IsValidDateAndFormatEditEndDate = _IsValidDateAndFormatEditStartDate = true;
                }
            }
            OnPropertyChanged("PeriodToEditEndDate");
            if (_IsValidDateAndFormatEditEndDate)
            {
                OnPropertyChanged("PeriodToEditStartDate");
            }
        }

        //Raise Add End Date changed
        public void RaiseAddEndDateChanged(bool isValidDate)
        {
            _IsValidPeriodToAddEndDate = isValidDate;
            OnPropertyChanged("PeriodToAddEndDate");
        }

        //Raise Add End Date changed
        public void RaiseAddEndDateChanged(bool isValidDate, DateTime enteredDate)
        {
            _IsValidPeriodToAddEndDate = isValidDate;
            if (isValidDate)
            {
                if (_periodToAddStartDate > enteredDate)
                {
                    _IsValidDateAndFormatAddEndDate = false;
                }
                else
                {
                    _IsValidDateAndFormatAddEndDate = _IsValidDateAndFormatAddStartDate = true;
                }
            }
            OnPropertyChanged("PeriodToAddEndDate");
            if (_IsValidDateAndFormatAddEndDate)
            {
                OnPropertyChanged("PeriodToAddStartDate");
            }
        }

        //Raise Add Start Date changed
        public void RaiseAddStartDateChanged(bool isValidDate)
        {
            _IsValidPeriodToAddStartDate = isValidDate;
            OnPropertyChanged("PeriodToAddStartDate");
        }

        //Raise Add Start Date changed
        public void RaiseAddStartDateChanged(bool isValidDate, DateTime enteredDate)
        {
            _IsValidPeriodToAddStartDate = isValidDate;
            if (isValidDate)
            {
                if (_periodToAddEndDate < enteredDate)
                {
                    _IsValidDateAndFormatAddStartDate = false;
                }
                else
                {
                    _IsValidDateAndFormatAddStartDate = _IsValidDateAndFormatAddEndDate = true;
                }
            }
            OnPropertyChanged("PeriodToAddStartDate");
            if (_IsValidDateAndFormatAddStartDate)
            {
                OnPropertyChanged("PeriodToAddEndDate");
            }
        }

        /// <summary>
        ///   Updates the report date if needed.
        /// </summary>
        private void UpdateReportDateIfNeeded()
        {
            // The default period is the instant period of category 2 with role Period. This is the
            // same test the DPM filter in Periods uses.
            var defaultPeriod =
                _avm.CurrentDocument.Periods.FirstOrDefault(
                    p =>
                    p.IsDefault && p.Type == PeriodType.Instant && p.Role == PeriodRole.Period
                    && p.CategoryId == XbrlPeriod.CurrentPeriodCategoryId);

            // The report date follows the default period's start date, and only when that period
            // was the one just edited.
            if (defaultPeriod != null && defaultPeriod.Id == PeriodToEditUniqueId)
            {
                _avm.CurrentDocument.ReportDate = defaultPeriod.StartDate;
            }
        }

        #region Variables

        /// <summary>
        ///   The message service
        /// </summary>
        private readonly IMessageService _messageService;

        /// <summary>
        ///   The avm
        /// </summary>
        private readonly ApplicationMenuViewModel _avm;

        /// <summary>
        ///   The report variable item usage filter
        /// </summary>
        private readonly IReportVariableItemUsageFilter _reportVariableItemUsageFilter;

        /// <summary>
        ///   The name valid
        /// </summary>
        private bool _nameValid;

        /// <summary>
        ///   The category valid
        /// </summary>
        private bool _categoryValid;

        /// <summary>
        ///   The date valid
        /// </summary>
        private bool _dateValid;

        /// <summary>
        ///   _Is valid period to edit start date
        /// </summary>
        private bool _IsValidPeriodToEditStartDate;

        /// <summary>
        ///   _Is valid period to edit end date
        /// </summary>
        private bool _IsValidPeriodToEditEndDate;

        /// <summary>
        ///   _Is valid period to add end date
        /// </summary>
        private bool _IsValidPeriodToAddEndDate;

        /// <summary>
        ///   _Is valid period to add start date
        /// </summary>
        private bool _IsValidPeriodToAddStartDate;

        /// <summary>
        ///   _Is valid date and format edit start date
        /// </summary>
        private bool _IsValidDateAndFormatEditStartDate;

        /// <summary>
        ///   _Is valid date and format edit end date
        /// </summary>
        private bool _IsValidDateAndFormatEditEndDate;

        /// <summary>
        ///   _Is valid date and format add start date
        /// </summary>
        private bool _IsValidDateAndFormatAddStartDate;

        /// <summary>
        ///   _Is valid date and format add end date
        /// </summary>
        private bool _IsValidDateAndFormatAddEndDate;

        /// <summary>
        ///   The add visibilityy
        /// </summary>
        private Visibility _addvisibilityy;

        /// <summary>
        ///   The edit visibilityy
        /// </summary>
        private Visibility _editvisibilityy;

        /// <summary>
        ///   The in edit mode
        /// </summary>
        private bool _inEditMode;

        /// <summary>
        ///   The in add mode
        /// </summary>
        private bool _inAddMode;

        /// <summary>
        ///   The delete button mode
        /// </summary>
        private bool _deleteButtonMode;

        /// <summary>
        ///   The edit button mode
        /// </summary>
        private bool _editButtonMode;

        /// <summary>
        ///   The add button mode
        /// </summary>
        private bool _addButtonMode;

        /// <summary>
        ///   The period type to add
        /// </summary>
        private PeriodType _periodTypeToAdd;

        /// <summary>
        ///   The name add
        /// </summary>
        private string _nameAdd;

        /// <summary>
        ///   The period to add start date
        /// </summary>
        private DateTime _periodToAddStartDate;

        /// <summary>
        ///   The end date is enabled
        /// </summary>
        private bool _endDateIsEnabled;

        /// <summary>
        ///   The period to add end date
        /// </summary>
        private DateTime _periodToAddEndDate;

        /// <summary>
        ///   The edit category is enabled
        /// </summary>
        private bool _editCategoryIsEnabled;

        /// <summary>
        ///   The edit type is enabled
        /// </summary>
        private bool _editTypeIsEnabled;

        /// <summary>
        ///   The edit role is enabled
        /// </summary>
        private bool _editRoleIsEnabled;

        /// <summary>
        ///   The period to edit unique identifier
        /// </summary>
        private string _periodToEditUniqueId;

        /// <summary>
        ///   The period type to edit
        /// </summary>
        private PeriodType _periodTypeToEdit;

        /// <summary>
        ///   The name edit
        /// </summary>
        private string _nameEdit;

        /// <summary>
        ///   The period to edit start date
        /// </summary>
        private DateTime _periodToEditStartDate;

        /// <summary>
        ///   The period to edit end date
        /// </summary>
        private DateTime? _periodToEditEndDate;

        /// <summary>
        ///   The is default period
        /// </summary>
        private bool _isDefaultPeriod;

        /// <summary>
        ///   The enable selection
        /// </summary>
        private bool _EnableSelection;

        /// <summary>
        ///   The grid selected item
        /// </summary>
        private XbrlPeriod _gridSelectedItem;

        /// <summary>
        ///   The grid selected itemcopy
        /// </summary>
        private XbrlPeriod _gridSelectedItemcopy;

        /// <summary>
        ///   The periods
        /// </summary>
        private ObservableCollection<XbrlPeriod> _periods;

        /// <summary>
        ///   The is name
        /// </summary>
        public bool _isname;

        #endregion
    }
}
