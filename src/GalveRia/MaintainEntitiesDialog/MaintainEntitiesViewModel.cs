/*
 * Backs a dialog for listing, adding, editing, soft-deleting and spreadsheet-templating the
 * reporting entities of one reporting type. Every stored change goes through the enterprise
 * service. Initialise loads entities, templates and periods and must run before the add, edit,
 * delete or save commands, because they all read CurrentSelectedReportingType. The Add* and Edit*
 * properties are two separate form buffers. Selecting a grid row copies that row into the Edit*
 * buffer through the OnPropertyChanged override, which also chains country to organisation list to
 * scheme defaults. WPF validation goes through the IDataErrorInfo indexer, whose shared validity
 * flags FormIsValid combines to enable both save commands.
 */
#region 2023 03 31 Ugrades
using EnsureThat;
using FlexCel.Core;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using GalveRia.EnterpriseData;
using GalveRia.Properties;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.TaxonomyLicensing;
using Enterprise.ServiceData;
using Tagging.Contracts.Scales;
using FlexCel.XlsAdapter;
using Prism.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
#endregion

namespace GalveRia.MaintainEntitiesDialog
{
    /// <summary>
    /// The view model is its own IDataErrorInfo source, so every Add* and Edit* property named in
    /// the indexer is validated here rather than in the row view models.
    /// </summary>
    public class MaintainEntitiesViewModel : ViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Every entity, period and template read or write that reaches storage goes through this
        /// service; the local Entities list only mirrors what it returns or accepts.
        /// </summary>
        private readonly EnterpriseWindowsService _enterpriseWindowsService;
        private readonly IPathSelectionService _pathSelectionService;
        private readonly IMessageService _messageService;
        /// <summary>
        /// Shared application state that supplies the currencies, countries, the author's default
        /// currency and scale, the report format culture and the current document.
        /// </summary>
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Occurs when [request close].
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;

        // Validation Repsonces
        private bool _codeValid;
        /// <summary>
        /// These validity flags are shared by add and edit mode. The indexer rewrites a flag only
        /// when WPF asks about its matching property, so a value left over from the other mode
        /// stays until that property is validated again.
        /// </summary>
        private bool _nameValid;
        private bool _activefromDateValid;
        private bool _activeToDateValid;
        private bool _entityURLValid;
        private bool _entityIdentifierValid;
        /// <summary>
        /// These two flags are set only while an ActiveFrom setter re-raises its ActiveTo
        /// notification. The ActiveTo setters check them so they do not raise ActiveFrom back,
        /// which would bounce notifications between the pair.
        /// </summary>
        private bool _addCompareDatesCalled;
        private bool _editCompareDatesCalled;

        /// <summary>
        /// Read-only pass-through of the application menu's report format culture; nothing in this
        /// class sets it.
        /// </summary>
        public string ReportFormatCulture
        {
            get
            {
                return _applicationMenuViewModel.ReportFormatCulture;
            }
        }

        /// <summary>
        /// Built once in the constructor from the licensing service; LoadOrganisations searches its
        /// Children for the entity schemes that belong to a country.
        /// </summary>
        private TaxonomySelectorItem _unlicensedTaxonomyConfigRoot;
        public TaxonomySelectorItem UnlicensedTaxonomyConfigRoot
        {
            get
            {
                return _unlicensedTaxonomyConfigRoot;
            }
        }

        /// <summary>
        /// The currently selected reporting type
        /// </summary>
        private ReportingTypeDataViewModel _currentSelectedReportingType;
        /// <summary>
        /// Set by Initialise. The add, delete, edit-save and template paths parse its Id and
        /// OrganistaionId with Guid.Parse, which throws on a string that is not a Guid, so both
        /// must hold valid Guid text.
        /// </summary>
        public ReportingTypeDataViewModel CurrentSelectedReportingType
        {
            get { return _currentSelectedReportingType; }
            set
            {
                _currentSelectedReportingType = value;
                OnPropertyChanged("CurrentSelectedReportingType");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the form is valid.
        /// </summary>
        /// <value><c>true</c> if all the form's validations are satisfied; otherwise, <c>false</c>.</value>
        public bool FormIsValid
        {
            get
            {
                // All six flags must be true. Both save commands use this as their CanExecute, and
                // the indexer raises FormIsValid after every validation call so bindings re-read
                // it.
                return _codeValid
                    && _nameValid
                    && _activefromDateValid
                    && _activeToDateValid
                    && _entityURLValid
                    && _entityIdentifierValid;
            }
        }

        /// <summary>
        /// Controls the add panel: ExecuteAddCommand makes it Visible, and both ways out of add
        /// mode (successful save or cancel) collapse it again.
        /// </summary>
        private Visibility _addvisibilityy;
        public Visibility AddVisibilityy
        {
            get { return _addvisibilityy; }
            set
            {
                _addvisibilityy = value;
                OnPropertyChanged("AddVisibilityy");
            }
        }

        /// <summary>
        /// Controls the edit panel. It is collapsed while adding, and it stays collapsed after an
        /// add cancel that leaves the entity list empty.
        /// </summary>
        private Visibility _editvisibilityy;
        public Visibility EditVisibilityy
        {
            get { return _editvisibilityy; }
            set
            {
                _editvisibilityy = value;
                OnPropertyChanged("EditVisibilityy");
            }
        }

        private bool _inEditMode;
        /// <summary>
        /// Together with InAddMode, this selects which half of the validation indexer runs and
        /// which buffer the duplicate and date-range checks read. Every command that changes the
        /// modes sets at most one of the two to true.
        /// </summary>
        public bool InEditMode
        {
            get { return _inEditMode; }
            set
            {
                _inEditMode = value;
                OnPropertyChanged("InEditMode");
            }
        }

        private bool _inAddMode;
        public bool InAddMode
        {
            get { return _inAddMode; }
            set
            {
                _inAddMode = value;
                OnPropertyChanged("InAddMode");
            }
        }

        /// <summary>
        /// The Delete, Edit and Add button flags are all cleared on entering either mode. They are
        /// set again on every successful save, every cancel and after a successful delete.
        /// </summary>
        private bool _deleteButtonMode;
        public bool DeleteButtonMode
        {
            get { return _deleteButtonMode; }
            set
            {
                _deleteButtonMode = value;
                OnPropertyChanged("DeleteButtonMode");
            }
        }

        private bool _editButtonMode;
        public bool EditButtonMode
        {
            get { return _editButtonMode; }
            set
            {
                _editButtonMode = value;
                OnPropertyChanged("EditButtonMode");
            }
        }

        private bool _addButtonMode;
        public bool AddButtonMode
        {
            get { return _addButtonMode; }
            set
            {
                _addButtonMode = value;
                OnPropertyChanged("AddButtonMode");
            }
        }

        /// <summary>
        /// Cleared on entering add or edit mode and set again on leaving. A selection change during
        /// editing would otherwise overwrite the Edit buffer through the GridSelectedItem handler
        /// in OnPropertyChanged.
        /// </summary>
        private bool _EnableSelection;
        public bool EnableSelection
        {
            get { return _EnableSelection; }
            set
            {
                _EnableSelection = value;
                OnPropertyChanged("EnableSelection");
            }
        }

        private MaintainEntitiesRowViewModel _gridSelectedItem;
        /// <summary>
        /// Assigning this raises GridSelectedItem, which the OnPropertyChanged override handles by
        /// copying the row into every Edit* property; assigning null leaves the Edit buffer as it
        /// was.
        /// </summary>
        public MaintainEntitiesRowViewModel GridSelectedItem
        {
            get { return _gridSelectedItem; }
            set
            {
                _gridSelectedItem = value;
                OnPropertyChanged("GridSelectedItem");
            }
        }

        private MaintainEntitiesRowViewModel _gridSelectedItemCopy;
        /// <summary>
        /// Holds the clone of the selected row taken by ExecuteEditCommand.
        /// ExecuteEditCancelCommand assigns it back to GridSelectedItem so the row's stored values
        /// are copied into the Edit buffer again.
        /// </summary>
        public MaintainEntitiesRowViewModel GridSelectedItemCopy
        {
            get { return _gridSelectedItemCopy; }
            set
            {
                _gridSelectedItemCopy = value;
                OnPropertyChanged("GridSelectedItemCopy");
            }
        }

        private ObservableCollection<MaintainEntitiesRowViewModel> _entities;
        /// <summary>
        /// Replaced with a new collection by Initialise and changed in place by add-save, edit-save
        /// and delete; each of those paths raises Entities explicitly afterwards.
        /// </summary>
        public ObservableCollection<MaintainEntitiesRowViewModel> Entities
        {
            get { return _entities; }
            set
            {
                _entities = value;
                OnPropertyChanged("Entities");
            }
        }

        private string _addCode;
        /// <summary>
        /// The code of the entity
        /// </summary>
        public string AddCode
        {
            get { return _addCode; }
            set
            {
                _addCode = value;
                OnPropertyChanged("AddCode");
            }
        }

        private string _editCode;
        /// <summary>
        /// The code of the entity
        /// </summary>
        public string EditCode
        {
            get { return _editCode; }
            set
            {
                _editCode = value;
                OnPropertyChanged("EditCode");
            }
        }

        private string _addName;
        /// <summary>
        /// The name of the entity
        /// </summary>
        public string AddName
        {
            get { return _addName; }
            set
            {
                _addName = value;
                OnPropertyChanged("AddName");
            }
        }

        private string _editName;
        /// <summary>
        /// The name of the entity
        /// </summary>
        public string EditName
        {
            get { return _editName; }
            set
            {
                _editName = value;
                OnPropertyChanged("EditName");
            }
        }

        /// <summary>
        /// ResetAddForm defaults this to 31 December of the current local year each time add mode
        /// is entered.
        /// </summary>
        private DateTime _addYearEnd;
        /// <summary>
        /// The year end of the entity
        /// </summary>
        public DateTime AddYearEnd
        {
            get { return _addYearEnd; }
            set
            {
                _addYearEnd = value;
                OnPropertyChanged("AddYearEnd");
            }
        }

        private DateTime _editYearEnd;
        /// <summary>
        /// The year end of the entity
        /// </summary>
        public DateTime EditYearEnd
        {
            get { return _editYearEnd; }
            set
            {
                _editYearEnd = value;
                OnPropertyChanged("EditYearEnd");
            }
        }

        private XbrlUnit _addReportingCurrency;
        /// <summary>
        /// The currency of the entity
        /// </summary>
        public XbrlUnit AddReportingCurrency
        {
            get
            {
                return _addReportingCurrency;
            }
            set
            {
                _addReportingCurrency = value;
                OnPropertyChanged("AddReportingCurrency");
            }
        }

        private XbrlUnit _editReportingCurrency;
        /// <summary>
        /// The currency of the entity
        /// </summary>
        public XbrlUnit EditReportingCurrency
        {
            get
            {
                return _editReportingCurrency;
            }
            set
            {
                _editReportingCurrency = value;
                OnPropertyChanged("EditReportingCurrency");
            }
        }

        /// <summary>
        /// Builds a new collection on every read. The OrderBy negation puts active-list currencies
        /// first, because false sorts before true; then descriptions sort each group. For example,
        /// active US Dollar and Euro with inactive Australian Dollar come out as Euro, US Dollar,
        /// Australian Dollar.
        /// </summary>
        public ObservableCollection<XbrlUnit> ReportingCurrencies
        {
            get
            {
                var currs = this._applicationMenuViewModel.Currencies.OrderBy(uu => !uu.Numerator.InActiveList)
                    .ThenBy(uu => uu.Numerator.Description);
                return new ObservableCollection<XbrlUnit>(currs);
            }
        }

        private IScale _addReportingScale;
        /// <summary>
        /// The default scale of the entity
        /// </summary>
        public IScale AddReportingScale
        {
            get
            {
                return _addReportingScale;
            }
            set
            {
                _addReportingScale = value;
                OnPropertyChanged("AddReportingScale");
            }
        }

        private IScale _editReportingScale;
        /// <summary>
        /// The default scale of the entity
        /// </summary>
        public IScale EditReportingScale
        {
            get
            {
                return _editReportingScale;
            }
            set
            {
                _editReportingScale = value;
                OnPropertyChanged("EditReportingScale");
            }
        }

        /// <summary>
        /// Filled once in the constructor from the scales service; ResetAddForm, the selection
        /// handler and GetReportingScale all look scales up here by their integer Value.
        /// </summary>
        public ObservableCollection<IScale> ReportingScales { get; private set; }

        private ObservableCollection<DocumentInfo> _templates;
        /// <summary>
        /// Rebuilt by Initialise as the reporting type's templates followed by a synthetic None
        /// entry. GetTemplates turns the same names into the spreadsheet drop-down list.
        /// </summary>
        public ObservableCollection<DocumentInfo> Templates
        {
            get { return _templates; }
            set
            {
                _templates = value;
                OnPropertyChanged("Templates");
            }
        }

        private DocumentInfo _addTemplate;
        /// <summary>
        /// The current template
        /// </summary>
        public DocumentInfo AddTemplate
        {
            get
            {
                return _addTemplate;
            }
            set
            {
                _addTemplate = value;
                OnPropertyChanged("AddTemplate");
            }
        }

        private DocumentInfo _editTemplate;
        /// <summary>
        /// Gets or sets the edit current template.
        /// </summary>
        /// <value>
        /// The selected template.
        /// </value>
        public DocumentInfo EditTemplate
        {
            get
            {
                return _editTemplate;
            }
            set
            {
                _editTemplate = value;
                OnPropertyChanged("EditTemplate");
            }
        }

        private Period _addActiveFrom;
        /// <summary>
        /// The Active From Date of the entity
        /// </summary>
        public Period AddActiveFrom
        {
            get
            {
                return _addActiveFrom;
            }
            set
            {
                _addActiveFrom = value;
                OnPropertyChanged("AddActiveFrom");
                // Raising AddActiveTo makes WPF re-query the indexer for the partner field, so the
                // range check re-runs against the new From date. The flag stops the AddActiveTo
                // setter from raising AddActiveFrom back during that notification.
                if (_addActiveFrom != null)
                {
                    _addCompareDatesCalled = true;
                    OnPropertyChanged("AddActiveTo");
                }
                // Cleared whether or not the branch ran, so the flag never outlives this setter
                // and later To edits still re-validate the From field.
                _addCompareDatesCalled = false;
            }
        }

        private Period _editActiveFrom;
        /// <summary>
        /// The Active From Date of the entity
        /// </summary>
        public Period EditActiveFrom
        {
            get
            {
                return _editActiveFrom;
            }
            set
            {
                _editActiveFrom = value;
                OnPropertyChanged("EditActiveFrom");
                // Same pairing as AddActiveFrom: a non-null From date re-raises EditActiveTo so
                // its range validation re-runs, with the flag suppressing the echo back.
                if (_editActiveFrom != null)
                {
                    _editCompareDatesCalled = true;
                    OnPropertyChanged("EditActiveTo");
                }
                _editCompareDatesCalled = false;
            }
        }

        private Period _addActiveTo;
        /// <summary>
        /// The Active To Date of the entity
        /// </summary>
        public Period AddActiveTo
        {
            get
            {
                return _addActiveTo;
            }
            set
            {
                _addActiveTo = value;
                OnPropertyChanged("AddActiveTo");
                // Re-raises AddActiveFrom so the From field's error reflects the new To date. This
                // is skipped while AddActiveFrom itself is driving the update, and skipped when
                // the To date is cleared to null.
                if (_addActiveTo != null && _addCompareDatesCalled != true)
                {
                    OnPropertyChanged("AddActiveFrom");
                }
                _addCompareDatesCalled = false;
            }
        }

        private Period _editActiveTo;
        /// <summary>
        /// The Active To Date of the entity
        /// </summary>
        public Period EditActiveTo
        {
            get
            {
                return _editActiveTo;
            }
            set
            {
                _editActiveTo = value;
                OnPropertyChanged("EditActiveTo");
                // Edit counterpart of the AddActiveTo echo: a non-null To date makes WPF
                // re-validate EditActiveFrom unless EditActiveFrom triggered this change.
                if (_editActiveTo != null && _editCompareDatesCalled != true)
                {
                    OnPropertyChanged("EditActiveFrom");
                }
                _editCompareDatesCalled = false;
            }
        }

        private Country _addCountryOfIncorporation;
        /// <summary>
        /// The country of incorporation of the entity
        /// </summary>
        public Country AddCountryOfIncorporation
        {
            get
            {
                return _addCountryOfIncorporation;
            }
            set
            {
                _addCountryOfIncorporation = value;
                OnPropertyChanged("AddCountryOfIncorporation");
            }
        }

        private Country _editCountryOfIncorporation;
        /// <summary>
        /// The country of incorporation of the entity
        /// </summary>
        public Country EditCountryOfIncorporation
        {
            get
            {
                return _editCountryOfIncorporation;
            }
            set
            {
                _editCountryOfIncorporation = value;
                OnPropertyChanged("EditCountryOfIncorporation");
            }
        }

        /// <summary>
        /// The list of countries to display
        /// </summary>
        public ObservableCollection<Country> Countries
        {
            get { return _applicationMenuViewModel.Countries; }
            set
            {
                _applicationMenuViewModel.Countries = value;
                OnPropertyChanged("Countries");
            }
        }

        private EntityScheme _addTypeOfOrganisation;
        /// <summary>
        /// Gets or sets the add type of organisation.
        /// </summary>
        /// <value>
        /// The type of organisation.
        /// </value>
        public EntityScheme AddTypeOfOrganisation
        {
            get
            {
                return _addTypeOfOrganisation;
            }
            set
            {
                _addTypeOfOrganisation = value;
                OnPropertyChanged("AddTypeOfOrganisation");
                // The scheme URL and the identifier rule both depend on the selected scheme, so
                // these notifications make WPF re-run the AddSchemeURL and AddEntityIdentifier
                // validation for the new scheme.
                OnPropertyChanged("AddSchemeURL");
                OnPropertyChanged("AddEntityIdentifier");
            }
        }

        private EntityScheme _editTypeOfOrganisation;
        /// <summary>
        /// Gets or sets the Edit type of organisation.
        /// </summary>
        /// <value>
        /// The type of organisation.
        /// </value>
        public EntityScheme EditTypeOfOrganisation
        {
            get
            {
                return _editTypeOfOrganisation;
            }
            set
            {
                _editTypeOfOrganisation = value;
                OnPropertyChanged("EditTypeOfOrganisation");
            }
        }

        /// <summary>
        /// Cleared and refilled in place by LoadOrganisations. After each refill it ends with
        /// EntityScheme.Other, so index 0 exists when the override picks a default type of
        /// organisation.
        /// </summary>
        private ObservableCollection<EntityScheme> _organisations;
        /// <summary>
        /// Gets or sets the type of organisation.
        /// </summary>
        /// <value>
        /// The organisations.
        /// </value>
        public ObservableCollection<EntityScheme> Organisations
        {
            get
            {
                return _organisations;
            }
            set
            {
                _organisations = value;
                OnPropertyChanged("Organisations");
            }
        }

        /// <summary>
        /// Proxies the SchemeUri of the selected scheme object, so typing here writes into that
        /// EntityScheme instance in Organisations. With no scheme selected, the getter yields an
        /// empty string and the setter only raises the notification.
        /// </summary>
        public string AddSchemeURL
        {
            get
            {
                if (_addTypeOfOrganisation != null)
                {
                    return _addTypeOfOrganisation.SchemeUri;
                }
                return string.Empty;
            }
            set
            {
                if (_addTypeOfOrganisation != null)
                {
                    _addTypeOfOrganisation.SchemeUri = value;
                }
                OnPropertyChanged("AddSchemeURL");
            }
        }

        /// <summary>
        /// Edit counterpart of AddSchemeURL: reads and writes SchemeUri on the selected edit
        /// scheme, and the selection handler fills it from the row's stored URL.
        /// </summary>
        public string EditSchemeURL
        {
            get
            {
                if (_editTypeOfOrganisation != null)
                {
                    return _editTypeOfOrganisation.SchemeUri;
                }
                return string.Empty;
            }
            set
            {
                if (_editTypeOfOrganisation != null)
                {
                    _editTypeOfOrganisation.SchemeUri = value;
                }
                OnPropertyChanged("EditSchemeURL");
            }
        }
        
        private string _addEntityIdentifier;
        /// <summary>
        /// The identifier of the entity
        /// </summary>
        public string AddEntityIdentifier
        {
            get
            {
                return _addEntityIdentifier;
            }
            set
            {
                // The setter trims the value, so surrounding spaces never reach the pattern check,
                // and a null value throws; ResetAddForm passes an empty string rather than null.
                _addEntityIdentifier = value.Trim();
                OnPropertyChanged("AddEntityIdentifier");
            }
        }

        private string _editEntityIdentifier;
        /// <summary>
        /// The identifier of the entity
        /// </summary>
        public string EditEntityIdentifier
        {
            get
            {
                return _editEntityIdentifier;
            }
            set
            {
                // Trimmed like AddEntityIdentifier. The selection handler copies each row's
                // identifier through this setter, so rows need a non-null identifier.
                _editEntityIdentifier = value.Trim();
                OnPropertyChanged("EditEntityIdentifier");
            }
        }

        private ObservableCollection<Period> _periods;
        /// <summary>
        /// The current periods list
        /// </summary>
        public ObservableCollection<Period> Periods
        {
            get { return _periods; }
            set
            {
                _periods = value;
                OnPropertyChanged("Periods");
            }
        }

        public ICommand AddCommand { get; private set; }

        public ICommand EditCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand AddSaveCommand { get; private set; }

        public ICommand AddCancelCommand { get; private set; }

        public ICommand EditSaveCommand { get; private set; }

        public ICommand EditCancelCommand { get; private set; }

        public ICommand CreateImportTemplateCommand { get; private set; }

        public ICommand ProcessImportTemplateCommand { get; private set; }

        /// <summary>
        /// Command to refresh the view
        /// </summary>
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaintainEntitiesViewModel" /> class.
        /// </summary>
        /// <param name="enterpriseService">The enterprise service.</param>
        /// <param name="msgService">The MSG service.</param>
        public MaintainEntitiesViewModel(EnterpriseWindowsService enterpriseService, IMessageService msgService,
            ApplicationMenuViewModel applicationMenuViewModel, ITaxonomyLicensingService taxonomyLicensingService,
            IDataObjectScalesService dataObjectScaleService, IPathSelectionService pathSelectionService, ILoggerFacade logger)
        {
            // Every dependency is checked up front; Ensure throws on a null argument before any
            // field is assigned.
            Ensure.That(enterpriseService, "enterpriseService").IsNotNull();
            Ensure.That(msgService, "msgService").IsNotNull();
            Ensure.That(applicationMenuViewModel, "applicationMenuViewModel").IsNotNull();
            Ensure.That(taxonomyLicensingService, "taxonomyLicensingService").IsNotNull();
            Ensure.That(dataObjectScaleService, "dataObjectScaleService").IsNotNull();
            Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _enterpriseWindowsService = enterpriseService;
            _messageService = msgService;
            _applicationMenuViewModel = applicationMenuViewModel;
            _pathSelectionService = pathSelectionService;
            _logger = logger;

            // The dialog starts in browse mode: add panel hidden, grid selectable, all three
            // buttons enabled and neither form mode active.
            AddVisibilityy = Visibility.Collapsed;
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;
            DeleteButtonMode = true;
            AddButtonMode = true;
            EditButtonMode = true;

            // Initialise the flags as though nothing is yet validated
            _codeValid = true;
            _nameValid = true;
            _activefromDateValid = true;
            _activeToDateValid = true;
            _entityURLValid = true;
            _entityIdentifierValid = true;

            // Lists initialisation
            _periods = new ObservableCollection<Period>();
            // These collections are created once here. LoadOrganisations and ResetAddForm clear
            // and refill the same instances, while Initialise and the selection handler swap in
            // new ones for entities and periods.
            _organisations = new ObservableCollection<EntityScheme>();
            _entities = new ObservableCollection<MaintainEntitiesRowViewModel>();

            // Requires the application menu's CurrentDocument to be set; the resulting tree
            // supplies per-country schemes to LoadOrganisations.
            _unlicensedTaxonomyConfigRoot = taxonomyLicensingService.InitializeAllTaxonomies(_applicationMenuViewModel.CurrentDocument.IsDPMDocument);

            // Each command pairs an Execute and a CanExecute method below. Add and edit are gated
            // on the mode flags, both saves on FormIsValid, and delete on a selected row; cancel,
            // refresh and the template commands are always enabled.
            AddCommand = new DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);
            EditCommand = new DelegateCommand(ExecuteEditCommand, CanExecuteEditCommand);
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand, CanExecuteDeleteCommand);
            AddSaveCommand = new DelegateCommand(ExecuteAddSaveCommand, CanExecuteAddSaveCommand);
            AddCancelCommand = new DelegateCommand(ExecuteAddCancelCommand, CanExecuteAddCancelCommand);
            EditSaveCommand = new DelegateCommand(ExecuteEditSaveCommand, CanExecuteEditSaveCommand);
            EditCancelCommand = new DelegateCommand(ExecuteEditCancelCommand, CanExecuteEditCancelCommand);
            CreateImportTemplateCommand = new DelegateCommand(ExecuteCreateImportTemplateCommand, CanExecuteCreateImportTemplateCommand);
            ProcessImportTemplateCommand = new DelegateCommand(ExecuteProcessImportTemplateCommand, CanExecuteProcessImportTemplateCommand);
            RefreshCommand = new DelegateCommand(ExecuteRefreshCommand, CanExecuteRefreshCommand);

            // The scale list is fetched once; later refreshes through Initialise do not reload it.
            ReportingScales = new ObservableCollection<IScale> ( dataObjectScaleService.GetSourceDataScales() );
        }
        /// <summary>
        /// Determines whether this instance [can execute refresh command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute refresh command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteRefreshCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Executes the refresh command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteRefreshCommand(object parameter)
        {
            // Re-runs Initialise for the current reporting type, discarding the local rows and
            // selecting the first reloaded one. The mode flags are left as they are.
            Initialise(CurrentSelectedReportingType);
        }

        #region Entity Add Command to add new entity
        /// <summary>
        /// Determines whether this instance [can execute add command] the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute add command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteAddCommand(object param)
        {
            // Only one form at a time: add is blocked while either the add or the edit form is
            // open.
            return !InAddMode && !InEditMode;
        }
        /// <summary>
        /// Executes add command by setting all required flags
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void ExecuteAddCommand(object param)
        {
            // Switches into add mode and locks the grid and the other buttons until a save or
            // cancel releases them.
            EditVisibilityy = Visibility.Collapsed;
            AddVisibilityy = Visibility.Visible;
            InAddMode = true;
            InEditMode = false;
            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;
            EnableSelection = false;

            // Reset the add form
            ResetAddForm();
        }

        /// <summary>
        /// Fills the add buffer with defaults. Single throws unless exactly one currency matches
        /// the author's default currency unit, exactly one scale matches the default destination
        /// scale, and exactly one country matches the current region's two-letter ISO code, so each
        /// list must contain each default exactly once.
        /// </summary>
        private void ResetAddForm()
        {
            AddCode = string.Empty;
            AddName = string.Empty;
            AddYearEnd = new DateTime(DateTime.Now.Year, 12, 31);
            AddReportingCurrency = this.ReportingCurrencies.Where(varr => varr.Numerator.Value == this._applicationMenuViewModel.AuthorSettings.DefaultCurrencyUnit).Single();
            AddReportingScale = this.ReportingScales.Where(varr => varr.Value == this._applicationMenuViewModel.AuthorSettings.DefaultDestinationScale.Value).Single();
            RegionInfo regionInfo = RegionInfo.CurrentRegion;
            // Setting the country raises AddCountryOfIncorporation. The override then reloads
            // Organisations and resets both the add and the edit type of organisation to the first
            // scheme.
            AddCountryOfIncorporation = Countries.Where(country => country.Code == regionInfo.TwoLetterISORegionName).Single();
            // Periods for the selected reporting type's frequency are copied into the existing
            // collection before Periods is raised.
            List<Period> periods = _enterpriseWindowsService.GetPeriods(CurrentSelectedReportingType.ReportingType.FrequencyId.ToString());
            _periods.Clear();
            periods.ForEach(p => { _periods.Add(p); });
            OnPropertyChanged("Periods");
            // Both dates start empty. Empty dates pass validation, so an entity can be saved
            // without an active range.
            AddActiveFrom = null;
            AddActiveTo = null;
            AddEntityIdentifier = string.Empty;
            _addCompareDatesCalled = false;
        } 
        #endregion

        #region Entity Add Save Command
        /// <summary>
        /// Determines whether this instance [can execute add save command] the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute add save command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteAddSaveCommand(object param)
        {
            // Gated only by the validity flags. Duplicates are checked against storage again when
            // the save runs.
            return FormIsValid;
        }
        /// <summary>
        /// Adds the new entity on the datastore
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void ExecuteAddSaveCommand(object param)
        {
            // TemplateDocumentID stays null for the None entry, which is recognised by its empty
            // Id. Currency, country, scale and type of organisation are dereferenced directly, so
            // all four must be chosen before saving.
            ReportingEntity entity = new ReportingEntity
            {
                Code = AddCode,
                Name = AddName,
                YearEnd = AddYearEnd,
                CountryOfIncorporation = AddCountryOfIncorporation.Code,
                CurrencyId = AddReportingCurrency.Id,
                ReportingTypeId = Guid.Parse(CurrentSelectedReportingType.Id),
                OrganisationId = Guid.Parse(CurrentSelectedReportingType.OrganistaionId),
                TemplateDocumentID = (AddTemplate != null && AddTemplate.Id != Guid.Empty) ? (Guid?)AddTemplate.Id : null,
                DefaultScale = AddReportingScale.Value,
                ActiveFromPeriodID = (AddActiveFrom != null) ? (Guid?)AddActiveFrom.Id : null,
                ActiveToPeriodID = (AddActiveTo != null) ? (Guid?)AddActiveTo.Id : null,
                EntityIdentifier = AddEntityIdentifier,
                EntityScheme = AddTypeOfOrganisation.SchemeDescription,
                EntitySchemeURL = AddSchemeURL
            };
            // Checks storage, not just the local list, for an entity with this code and name under
            // the same reporting type and organisation. Any match aborts with a warning and leaves
            // the form open with its values.
            List<ReportingEntity> existingEntities = _enterpriseWindowsService.GetReportingEntityInfo(entity.Code, entity.Name, entity.ReportingTypeId, entity.OrganisationId);
            if (existingEntities != null && existingEntities.Count() > 0)
            {
                _messageService.ShowWarning(Resources.MaintainEntitiesViewModelChangeNameOrCodeEntityErrorMessage);
                return;
            }
            // A null Id means the service did not add the entity; the form then stays in add mode
            // so the user can retry.
            Guid? newEntityId = _enterpriseWindowsService.AddReportingEntity(entity);
            if (newEntityId != null)
            {
                //Add Entitiy to the list for Editing
                var EditableEntity = new MaintainEntitiesRowViewModel(this)
                {
                    Id = newEntityId.Value,
                    Code = entity.Code,
                    Name = entity.Name,
                    ActiveFromDate = (AddActiveFrom == null) ? null : AddActiveFrom.Name,
                    ActiveToDate = (AddActiveTo == null) ? null : AddActiveTo.Name,
                    CurrencyId = AddReportingCurrency.Id,
                    CountryCode = AddCountryOfIncorporation.Code,
                    DefaultScale = AddReportingScale.Value,
                    EntityIdentifier = AddEntityIdentifier,
                    EntityURL = AddSchemeURL,
                    Template = AddTemplate,
                    TypeOfOrganisation = AddTypeOfOrganisation.SchemeDescription,
                    YearEnd = AddYearEnd
                };
                // The new row is built from the add buffer and appended locally instead of
                // reloading from storage; it carries period names rather than Ids for display.
                _entities.Add(EditableEntity);
                OnPropertyChanged("Entities");

                // Exit Add Mode
                InAddMode = false;
                InEditMode = false;
                AddVisibilityy = Visibility.Collapsed;
                EditVisibilityy = Visibility.Visible;
                EnableSelection = true;
                // Selecting the new row copies it into the Edit buffer through the override, so
                // the edit panel shows what was just saved.
                GridSelectedItem = EditableEntity;
                EditButtonMode = true;
                AddButtonMode = true;
                DeleteButtonMode = true;
            }
            else
            {
                _messageService.ShowWarning(Resources.MaintainEntitiesViewModelSaveEntityErrorMessage);
            }
        } 
        #endregion

        #region Entity Add Cancel Command
        /// <summary>
        /// Determines whether this instance [can execute add cancel command] the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute add cancel command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteAddCancelCommand(object param)
        {
            return true;
        }
        /// <summary>
        /// Cancels adding the entity
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void ExecuteAddCancelCommand(object param)
        {
            // The add buffer is left untouched because the next Add resets it. Selecting the first
            // row refreshes the Edit buffer; with no rows the edit panel is collapsed as well.
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            EnableSelection = true;
            InAddMode = false;
            InEditMode = false;
            if (Entities != null && Entities.Count > 0)
            {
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
        #endregion

        #region Entity Delete Command to delete entity
        /// <summary>
        /// Determines whether this instance [can execute delete command] the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute delete command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteDeleteCommand(object param)
        {
            // Delete needs a non-empty list and a selected row; it is not blocked by the mode
            // flags.
            return Entities != null && Entities.Count > 0 && GridSelectedItem != null;
        }
        /// <summary>
        /// Executes delete command by deleting the entity
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void ExecuteDeleteCommand(object param)
        {
            // Only an OK answer to the warning question proceeds; any other result leaves
            // everything unchanged.
            if (_messageService.ShowWarningQuestion(Resources.MaintainEntitiesViewModelDeleteEntityWarningMessage, false) == MessageBoxResult.OK)
            {
                // Re-reads storage by code and name. If the entity is already gone, the user is
                // told to refresh and nothing local changes.
                List<ReportingEntity> existingEntities = _enterpriseWindowsService.GetReportingEntityInfo(GridSelectedItem.Code,
                    GridSelectedItem.Name, Guid.Parse(CurrentSelectedReportingType.Id), Guid.Parse(CurrentSelectedReportingType.OrganistaionId));
                if (existingEntities == null || existingEntities.Count == 0)
                {
                    _messageService.ShowWarning(Resources.MaintainEntitiesViewModelRefreshEntitiesListMessage);
                    return;
                }
                // The entity is flagged as deleted rather than removed. Only an explicit true
                // counts as success, so null or false shows the error and keeps the row.
                bool? deleted = _enterpriseWindowsService.MarkReportingEntityDeleted(GridSelectedItem.Id, true);
                if (deleted != null && deleted == true)
                {
                    _entities.Remove(GridSelectedItem);
                    OnPropertyChanged("Entities");
                    // The first remaining row is selected next. When the list becomes empty the
                    // selection is null, and the Edit buffer keeps the deleted row's values
                    // because the handler ignores null.
                    GridSelectedItem = (Entities.Count > 0) ? Entities[0] : null;
                    DeleteButtonMode = true;
                    EditButtonMode = true;
                    AddButtonMode = true;
                }
                else
                {
                    _messageService.ShowError(Resources.MaintainEntitiesViewModelDeleteEntityErrorMessage);
                }
            }
        } 
        #endregion

        #region Entity Edit Command to edit existing entity
        /// <summary>
        /// Determines whether this instance [can execute new command] the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute new command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteEditCommand(object param)
        {
            // Editing needs a selected row and neither form open.
            return GridSelectedItem != null && !InEditMode && !InAddMode;
        }
        /// <summary>
        /// Sets the UI for edit mode by changing the required flags
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void ExecuteEditCommand(object param)
        {
            // The Edit buffer already holds the selected row from the selection handler. Clearing
            // this flag lets the first EditActiveTo change re-raise EditActiveFrom.
            _editCompareDatesCalled = false;
            GridSelectedItemCopy = new MaintainEntitiesRowViewModel(this);
            // This clone is what ExecuteEditCancelCommand puts back into GridSelectedItem.
            GridSelectedItemCopy = (MaintainEntitiesRowViewModel)GridSelectedItem.Clone();
            AddVisibilityy = Visibility.Collapsed;
            EditVisibilityy = Visibility.Visible;
            InAddMode = false;
            InEditMode = true;
            DeleteButtonMode = false;
            EditButtonMode = false;
            AddButtonMode = false;
            EnableSelection = false;
        } 
        #endregion

        #region Entity Edit Save Command
        /// <summary>
        /// Determines whether this instance [can execute edit save command] the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute edit save command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteEditSaveCommand(object param)
        {
            // Same gate as add-save; the shared validity flags decide both.
            return FormIsValid;
        }

        /// <summary>
        /// Saves the updated entity on the datastore
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void ExecuteEditSaveCommand(object param)
        {
            // Fetches the current entity list for the organisation and reporting type and proceeds
            // only if the selected row's Id is still present. Otherwise a not-exist warning is
            // shown and the form stays open.
            if (_enterpriseWindowsService.GetReportingEntities(CurrentSelectedReportingType.OrganistaionId, CurrentSelectedReportingType.Id).Any(en => en.Id == GridSelectedItem.Id))
            {
                List<Period> periods = _enterpriseWindowsService.GetPeriods(CurrentSelectedReportingType.ReportingType.FrequencyId.ToString());
                // Built from the Edit buffer with the selected row's Id. As in add, the None
                // template maps to a null TemplateDocumentID, and country, currency, scale and
                // type of organisation must all be set.
                ReportingEntity entity = new ReportingEntity
                {
                    Id = GridSelectedItem.Id,
                    Code = EditCode,
                    Name = EditName,
                    ActiveFromPeriodID = (EditActiveFrom != null) ? (Guid?)EditActiveFrom.Id : null,
                    ActiveToPeriodID = (EditActiveTo != null) ? (Guid?)EditActiveTo.Id : null,
                    CountryOfIncorporation = EditCountryOfIncorporation.Code,
                    CurrencyId = EditReportingCurrency.Id,
                    DefaultScale = EditReportingScale.Value,
                    EntityIdentifier = EditEntityIdentifier,
                    EntityScheme = EditTypeOfOrganisation.SchemeDescription,
                    EntitySchemeURL = EditSchemeURL,
                    OrganisationId = Guid.Parse(CurrentSelectedReportingType.OrganistaionId),
                    ReportingTypeId = Guid.Parse(CurrentSelectedReportingType.Id),
                    YearEnd = EditYearEnd,
                    TemplateDocumentID = (EditTemplate != null && EditTemplate.Id != Guid.Empty) ? (Guid?)EditTemplate.Id : null
                };
                // Only an explicit true counts as saved; null or false shows a warning and keeps
                // edit mode so nothing is lost.
                bool? saved = _enterpriseWindowsService.UpdateReportingEntity(entity);
                if (saved != null && saved == true)
                {
                    // The row is found by Id and updated field by field in place, so the grid
                    // keeps the same object. First throws if that Id is no longer in Entities.
                    MaintainEntitiesRowViewModel rowToUpdate = Entities.Where(en => en.Id == GridSelectedItem.Id).First();
                    rowToUpdate.Code = entity.Code;
                    rowToUpdate.Name = entity.Name;
                    rowToUpdate.ActiveFromDate = (EditActiveFrom == null) ? null : EditActiveFrom.Name;
                    rowToUpdate.ActiveToDate = (EditActiveTo == null) ? null : EditActiveTo.Name;
                    rowToUpdate.CountryCode = entity.CountryOfIncorporation;
                    rowToUpdate.CurrencyId = entity.CurrencyId;
                    rowToUpdate.DefaultScale = entity.DefaultScale;
                    rowToUpdate.EntityIdentifier = entity.EntityIdentifier;
                    rowToUpdate.EntityURL = entity.EntitySchemeURL;
                    rowToUpdate.Template = (EditTemplate == null) ? null : EditTemplate;
                    rowToUpdate.TypeOfOrganisation = entity.EntityScheme;
                    rowToUpdate.YearEnd = entity.YearEnd;

                    OnPropertyChanged("Entities");
                    // Re-assigning the selection re-runs the selection handler, which copies the
                    // saved values back into the Edit buffer.
                    GridSelectedItem = rowToUpdate;

                    //Exit Edit Mode
                    EnableSelection = true;
                    InEditMode = false;
                    InAddMode = false;
                    EditButtonMode = true;
                    AddButtonMode = true;
                    DeleteButtonMode = true;
                }
                else
                {
                    _messageService.ShowWarning(Resources.MaintainEntitiesViewModelUpdateEntityErrorMessage);
                }
            }
            else
            {
                _messageService.ShowWarning(Resources.MaintainEntitiesViewModelNotExistEntityErrorMessage);
            }
        } 
        #endregion

        #region Entity Edit Cancel Command
        /// <summary>
        /// Determines whether this instance [can execute edit cancel command] the specified parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute edit cancel command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecuteEditCancelCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Restore the orginial data back to editable item
        /// </summary>
        /// <param name="param">The parameter.</param>
        public void ExecuteEditCancelCommand(object param)
        {

            // The Edit fields are separate from the row, so re-selecting the clone copies its
            // stored values back over whatever was typed. The mode and button flags then return to
            // browse mode.
            GridSelectedItem = GridSelectedItemCopy;
            EnableSelection = true;
            InEditMode = false;
            InAddMode = false;
            EditButtonMode = true;
            AddButtonMode = true;
            DeleteButtonMode = true;
        }
        #endregion

        private bool CanExecuteCreateImportTemplateCommand(object parameter)
        {
            return true;
        }

        private void ExecuteCreateImportTemplateCommand(object parameter)
        {
            // A null or empty path ends the command without writing anything.
            string pathToSave = GetPathToSaveFromSaveDialog();
            if (!string.IsNullOrEmpty(pathToSave))
            {
                XlsFile xls;
                // An existing file is opened first, but NewFile(2) below replaces it in memory
                // with a blank two-sheet workbook. The saved file therefore holds only what this
                // method writes.
                if (File.Exists(pathToSave))
                {
                    xls = new XlsFile(pathToSave, true);
                }
                else
                {
                    xls = new XlsFile();
                }
                xls.NewFile(2);
                // Sheet 2 holds the country list: a header in A1, then one country per row. With 3
                // countries the loop runs i from 2 to 4 and reads countries[0] to countries[2]
                // into A2:A4.
                xls.ActiveSheet = 2;
                xls.SheetName = "Countries";
                xls.SetCellValue(1, 1, "Country");
                List<Country> countries = Countries.ToList();
                for (int i = 2; i <= countries.Count + 1; i++)
                {
                    xls.SetCellValue(i, 1, countries[i - 2]);
                }
                // The named range always covers A2:A249, whatever the number of countries written.
                // The Country column's drop-down refers to the list only through this name.
                var namedRange = new TXlsNamedRange { Name = "RA_CountriesList", RangeFormula = "=Countries!$A$2:$A$249", Hidden = true };
                xls.SetNamedRange(namedRange);
                // After the list is written, the country sheet is hidden and protected with the
                // options below.
                xls.SheetVisible = TXlsSheetVisible.Hidden;
                xls.Protection.SetSheetProtection("<sheet-protection-password>", new TSheetProtectionOptions() {
                    InsertRows = false,
                    InsertColumns = false,
                    InsertHyperlinks = false,
                    CellFormatting = false,
                    ColumnFormatting = false,
                    Contents = true,
                    DeleteColumns = false,
                    DeleteRows = false,
                    EditAutoFilters = false,
                    EditPivotTables = false,
                    Objects = true,
                    RowFormatting = false,
                    Scenarios = true,
                    SelectLockedCells = false,
                    SelectUnlockedCells = false,
                    SortCellRange = false
                });
                xls.ActiveSheet = 1;
                xls.SheetName = "Entity Data";
                xls.SetCellValue(1, 1, "ID");
                xls.SetCellValue(1, 2, "Name");
                xls.SetCellValue(1, 3, "Year End");
                xls.SetCellValue(1, 4, "Reporting Currency");
                xls.SetCellValue(1, 5, "Reporting Scale");
                xls.SetCellValue(1, 6, "Template");
                xls.SetCellValue(1, 7, "Active From");
                xls.SetCellValue(1, 8, "Active To");
                xls.SetCellValue(1, 9, "Country of Incorporation");
                xls.SetCellValue(1, 10, "Type of Organisation");
                xls.SetCellValue(1, 11, "Identifier scheme URL");
                xls.SetCellValue(1, 12, "Entity Identifier");
                // Currency (D) cells
                string currencyFormula = string.Format("=\"{0}\"", GetCurrencyValues());
                // The currency list is wrapped in quotes as a literal list formula, with
                // GetCurrencyValues separating codes by NUL characters. The rule covers row 2 down
                // to row 1048576, the last row of an xlsx sheet.
                var ddInfoCurrency = GetDataValidationInfo(currencyFormula);
                xls.AddDataValidation(new FlexCel.Core.TXlsCellRange("D2:D1048576"), ddInfoCurrency);
                //Template (F) cells
                string templateFormula = string.Format("=\"{0}\"", GetTemplates());
                // Template names use the same literal-list form as currencies, including the None
                // entry appended by Initialise.
                var ddInfoTemplates = GetDataValidationInfo(templateFormula);
                xls.AddDataValidation(new FlexCel.Core.TXlsCellRange("F2:F1048576"), ddInfoTemplates);
                // Country (I)
                var ddInfoCountries = GetDataValidationInfo("=RA_CountriesList");
                // Unlike the two literal lists, the country drop-down points at the
                // RA_CountriesList name on the hidden sheet.
                xls.AddDataValidation(new FlexCel.Core.TXlsCellRange("I2:I1048576"), ddInfoCountries);

                try
                {
                    // The success message appears only after Save returns; any failure skips it.
                    xls.Save(pathToSave);
                    _messageService.ShowInformation(Resources.MaintainEntitiesViewModelImportFileMessage);
                }
                catch (IOException e)
                {
                    // Only IOException is handled here; the full exception is logged before the
                    // user sees a message.
                    _logger.Error($"An exception during creating import template '{pathToSave}' : {e}");
                    string fileLockedMessage = string.Format(Resources.PrintPreviewViewModelExportDocumentIOFileLockedException, pathToSave);
                    const int FILE_LOCKED_ERROR = 0x20;
                    // The low 16 bits of the HRESULT hold the Win32 error code, and 0x20 (32) is
                    // the sharing violation raised when another process has the file open. That
                    // case gets the locked-file message; any other IO failure shows the raw
                    // exception text.
                    if ((Marshal.GetHRForException(e) & 0xFFFF) == FILE_LOCKED_ERROR)
                    {
                        _messageService.ShowError(fileLockedMessage);
                    }
                    else
                    {
                        _messageService.ShowError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Shared settings for the three list drop-downs: an in-cell list with explicit values from
        /// the given formula, blanks not ignored, an error box on invalid entry, and no input box
        /// or IME.
        /// </summary>
        private TDataValidationInfo GetDataValidationInfo(string firstFormulaValue)
        {
            return new TDataValidationInfo
            {
                ValidationType = TDataValidationDataType.List,
                IgnoreEmptyCells = false,
                InCellDropDown = true,
                ExplicitList = true,
                FirstFormula = firstFormulaValue,
                ShowInputBox = false,
                ShowErrorBox = true,
                ImeMode = TDataValidationImeMode.Disabled
            };
        }

        /// <summary>
        /// Joins every template name, the None entry included, with NUL separators. For example,
        /// templates A, B and None give A\0B\0None, while an empty list returns an empty string.
        /// </summary>
        public string GetTemplates()
        {
            string res = "";
            foreach (var template in Templates.ToList())
            {
                if (string.IsNullOrEmpty(res))
                {
                    res = template.Name;
                }
                else
                {
                    res = string.Format("{0}\u0000{1}", res, template.Name);
                }
            }
            return res;
        }

        /// <summary>
        /// Joins the same way as GetTemplates, but keeps only active-list currencies and uses each
        /// numerator's Value rather than its description.
        /// </summary>
        public string GetCurrencyValues()
        {
            string res = "";
            foreach (var curr in ReportingCurrencies.Where(curr => curr.Numerator.InActiveList).ToList())
            {
                if (string.IsNullOrEmpty(res))
                {
                    res = curr.Numerator.Value;
                }
                else
                {
                    res = string.Format("{0}\u0000{1}", res, curr.Numerator.Value);
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the save path the user picked for an Excel Open XML file, with the given default
        /// name.
        /// </summary>
        private string GetPathToSaveFromSaveDialog()
        {
            return _pathSelectionService.TryGetSavePath("GalveRia Entity Data", PathFilter.ExcelOpenXml);
        }

        private bool CanExecuteProcessImportTemplateCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Any exception from Open is swallowed and turned into a null workbook. Only a failed open
        /// reaches the warning; a successful open ends at the early return.
        /// </summary>
        private void ExecuteProcessImportTemplateCommand(object parameter)
        {
            string pathToOpen = GetPathToOpenFromOpenDialog();
            XlsFile xls = new XlsFile();
            try
            {
                xls.Open(pathToOpen);
            }
            catch
            {
                xls = null;
            }
            if (xls != null)
            {
                return;
            }
            _messageService.ShowWarning(Resources.MaintainEntitiesViewModelUnableToOpenFile);
        }

        private string GetPathToOpenFromOpenDialog()
        {
            return _pathSelectionService.TryGetOpenPath(PathFilter.ExcelAll);
        }

        /// <summary>
        /// Loads the dialog for one reporting type: entities from storage, the reporting type's
        /// templates plus None, and one row view model per entity, then selects the first row. It
        /// must run before the add, edit, delete and save commands, and reportingType must not be
        /// null.
        /// </summary>
        internal void Initialise(ReportingTypeDataViewModel reportingType)
        {
            CurrentSelectedReportingType = reportingType;
            List<ReportingEntity> entities = _enterpriseWindowsService.GetReportingEntities(reportingType.OrganistaionId, reportingType.Id);
            List<Period> periods = new List<Period>();
            // Periods are needed only to turn stored period Ids into names, so they are fetched
            // only when there is at least one entity.
            if (entities.Count > 0)
            {
                periods = _enterpriseWindowsService.GetPeriods(CurrentSelectedReportingType.ReportingType.FrequencyId.ToString());
            }
            Templates = new ObservableCollection<DocumentInfo>();
            var templates = _enterpriseWindowsService.GetTemplates(Guid.Parse(reportingType.Id));
            templates.ForEach(template =>
            {
                _templates.Add(template);
            });
            // The None entry is appended last and stands for no template. Rows without a template
            // Id are matched to it by its empty Id and the name None.
            _templates.Add(new DocumentInfo() { Name = "None" });
            OnPropertyChanged("Templates");
            // AddTemplate defaults to the first server template, or to None when the reporting
            // type has no templates.
            AddTemplate = Templates.First();

            // A new collection replaces the old one, so rows from a previous reporting type
            // disappear once Entities is raised.
            _entities = new ObservableCollection<MaintainEntitiesRowViewModel>();
            foreach (ReportingEntity entity in entities)
            {
                // Period names are looked up by Id with First, which throws if a stored period Id
                // is missing from the frequency's periods. A template Id not found in Templates
                // falls back to the first template.
                MaintainEntitiesRowViewModel existingRow = new MaintainEntitiesRowViewModel(this)
                {
                    Id = entity.Id,
                    Code = entity.Code,
                    Name = entity.Name,
                    ActiveFromDate =
                        entity.ActiveFromPeriodID == null
                            ? null
                            : periods.Where(p => p.Id == entity.ActiveFromPeriodID).First().Name,
                    ActiveToDate =
                        entity.ActiveToPeriodID == null
                            ? null
                            : periods.Where(p => p.Id == entity.ActiveToPeriodID).First().Name,
                    CurrencyId = entity.CurrencyId,
                    CountryCode = entity.CountryOfIncorporation,
                    DefaultScale = entity.DefaultScale,
                    EntityIdentifier = entity.EntityIdentifier,
                    EntityURL = entity.EntitySchemeURL,
                    Template =
                        entity.TemplateDocumentID == null
                            ? Templates
                                .Where(te => te.Id == Guid.Empty && te.Name == "None")
                                .First()
                            : Templates.FirstOrDefault(te => te.Id == entity.TemplateDocumentID) ?? Templates.First(),
                    TypeOfOrganisation = entity.EntityScheme,
                    YearEnd = entity.YearEnd
                };
                _entities.Add(existingRow);
            }
            OnPropertyChanged("Entities");

            // Selecting the first row fills the Edit buffer through the selection handler; an
            // empty list leaves the previous selection and buffer as they were.
            if (Entities != null && Entities.Count > 0)
            {
                GridSelectedItem = Entities[0];
            }
        }
        /// <summary>
        /// Checks the code and name combination exists in the entity list
        /// </summary>
        /// <returns></returns>
        private bool CheckForDuplicateCodeAndName()
        {
            // Compares code and name together, case-sensitively, against local rows only; in edit
            // mode the row being edited is excluded by Id. For example, with a row A1/Alpha,
            // adding A1/Beta passes but A1/Alpha is a duplicate.
            bool isDuplicate = false;
            if (this.InAddMode)
            {
                isDuplicate = Entities.Any(val => val.Code == AddCode && val.Name == AddName);
            }
            if (this.InEditMode)
            {
                isDuplicate = Entities.Any(val => val.Code == EditCode && val.Name == EditName && val.Id != this.GridSelectedItem.Id);
            }
            return isDuplicate;
        }
        /// <summary>
        /// Loads the organisations.
        /// </summary>
        /// <param name="selectedCountry">The selected country.</param>
        private void LoadOrganisations(Country selectedCountry)
        {

            // Rebuilds the scheme list for a country: first the schemes of the first taxonomy
            // child whose Label equals the country name, then the EEA scheme for EEA countries,
            // then Other last. A country with no matching child still gets Other.
            _organisations.Clear();
            var ts = from TaxonomySelectorItem item in UnlicensedTaxonomyConfigRoot.Children
                     where item.Label == selectedCountry.Name
                     select item.Schemes;
            IEnumerable<EntityScheme> schemes = ts.FirstOrDefault();
            if (schemes != null)
            {
                schemes.ToList().ForEach(x => _organisations.Add(x));
            }

            if (selectedCountry.IsEea)
            {
                _organisations.Add(EntityScheme.Eea);
            }

            _organisations.Add(EntityScheme.Other);
            // Raising Organisations makes the override reset both the add and the edit type of
            // organisation to the first scheme in the new list.
            OnPropertyChanged("Organisations");
        }

        /// <summary>
        /// Splits the name of the period.
        /// </summary>
        /// <param name="periodName">Name of the period.</param>
        /// <returns>periods</returns>
        private List<string> SplitPeriod(string periodName)
        {
            List<string> periods = new List<string>();
            // Splits a period name on the dash: the first part is read as the year, the second as
            // the sub-period code. For example, 2020-Q2 gives [2020, Q2], while a name with no
            // dash gives a single element.
            string[] aPeriod = Regex.Split(periodName, "-", RegexOptions.IgnorePatternWhitespace);
            periods.Add(aPeriod[0]);
            if (aPeriod.Count() > 1)
            {
                periods.Add(aPeriod[1]);
            }
            return periods;
        }

        /// <summary>
        /// Compares the years.
        /// </summary>
        /// <param name="activeTo">The active to year.</param>
        /// <param name="activeFrom">The active from year.</param>
        /// <returns></returns>
        private bool CompareYears(string activeTo, string activeFrom)
        {
            // The comparison is strictly greater, so equal years return false; both parts must
            // parse as integers, or Int32.Parse throws.
            return Int32.Parse(activeTo) > Int32.Parse(activeFrom);
        }

        /// <summary>
        /// Gets the frequency value.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <returns></returns>
        private int GetFrequencyValue(string frequency)
        {
            // Maps a trimmed sub-period code to its position within its own frequency: Q1 to Q4
            // become 1 to 4, HY 1 and YE 2, M1 to M12 become 1 to 12, and any other code 0. Both
            // compared names come from Periods, which is loaded for a single frequency.
            int value = 0;
            switch (frequency.Trim())
            {
                case "Q1":
                    value = 1;
                    break;
                case "Q2":
                    value = 2;
                    break;
                case "Q3":
                    value = 3;
                    break;
                case "Q4":
                    value = 4;
                    break;
                case "HY":
                    value = 1;
                    break;
                case "YE":
                    value = 2;
                    break;
                case "M1":
                    value = 1;
                    break;
                case "M2":
                    value = 2;
                    break;
                case "M3":
                    value = 3;
                    break;
                case "M4":
                    value = 4;
                    break;
                case "M5":
                    value = 5;
                    break;
                case "M6":
                    value = 6;
                    break;
                case "M7":
                    value = 7;
                    break;
                case "M8":
                    value = 8;
                    break;
                case "M9":
                    value = 9;
                    break;
                case "M10":
                    value = 10;
                    break;
                case "M11":
                    value = 11;
                    break;
                case "M12":
                    value = 12;
                    break;
            }
            return value;
        }
        /// <summary>
        /// Compares the frequency.
        /// </summary>
        /// <param name="frequencyActiveTo">The frequency active to.</param>
        /// <param name="frequencyActiveFrom">The frequency active from.</param>
        /// <returns></returns>
        private bool CompareFrequency(string frequencyActiveTo, string frequencyActiveFrom)
        {
            // The comparison is strictly greater. For example, Q3 against Q1 gives 3 > 1 and
            // passes, while HY against YE gives 1 > 2 and fails.
            int activeTo = GetFrequencyValue(frequencyActiveTo);
            int activeFrom = GetFrequencyValue(frequencyActiveFrom);
            return activeTo > activeFrom;
        }

        /// <summary>
        /// Accepts the range when the To year is later, or when the years match and the sub-period
        /// is the same or later. For example, To 2021-Q1 against From 2020-Q4 passes on the year,
        /// To 2020-Q3 against From 2020-Q1 passes by 3 &gt; 1, and To 2019-YE against From 2020-HY
        /// fails.
        /// </summary>
        private bool CheckActiveToIsGreaterThanActiveFrom()
        {
            bool bReturn = false;
            // Only the branch for the active mode runs; with neither mode set the method returns
            // false.
            if (InAddMode)
            {
                List<String> listActiveToPrd = SplitPeriod(AddActiveTo.Name);
                List<String> listActiveFromPrd = SplitPeriod(AddActiveFrom.Name);
                bool compareYear = CompareYears(listActiveToPrd[0], listActiveFromPrd[0]);
                if (compareYear == false)
                {
                    // When the years are equal, identical codes count as valid, so a one-period
                    // range is allowed. This branch reads index 1, so both names need a part after
                    // the dash.
                    if (listActiveToPrd[0] == listActiveFromPrd[0])
                    {
                        if (listActiveToPrd[1] == listActiveFromPrd[1])
                        {
                            bReturn = true;
                        }
                        else
                        {
                            bReturn = CompareFrequency(listActiveToPrd[1], listActiveFromPrd[1]);
                        }
                    }
                    else
                    {
                        bReturn = false;
                    }
                }
                else
                {
                    bReturn = compareYear;
                }
            }
            // Mirrors the add branch on the Edit dates. The indexer calls this only after
            // confirming both dates are non-null.
            if (InEditMode)
            {
                List<String> listActiveToPrd = SplitPeriod(EditActiveTo.Name);
                List<String> listActiveFromPrd = SplitPeriod(EditActiveFrom.Name);
                bool compareYear = CompareYears(listActiveToPrd[0], listActiveFromPrd[0]);
                if (compareYear == false)
                {
                    if (listActiveToPrd[0] == listActiveFromPrd[0])
                    {
                        if (listActiveToPrd[1] == listActiveFromPrd[1])
                        {
                            bReturn = true;
                        }
                        else
                        {
                            bReturn = CompareFrequency(listActiveToPrd[1], listActiveFromPrd[1]);
                        }
                    }
                    else
                    {
                        bReturn = false;
                    }
                }
                else
                {
                    bReturn = compareYear;
                }
            }
            return bReturn;
        }

        #region Validation Methods
        // Implementation of IDataErrorInfo on the view model
        public string Error
        {
            get
            {
                // There is no object-level error; every message comes from the per-property
                // indexer.
                return null;
            }
        }

        /// <summary>
        /// Returns error message
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string this[string propertyName]
        {
            // WPF calls this for each bound property with validation enabled. Each case resets its
            // own flag, re-checks and returns a message or null. Property names outside the active
            // mode, or not listed, return null and leave the flags unchanged.
            get
            {
                // Allows us to gather up validation error messages into a collection and return them as a readable string,
                // which is the official way of returning validation error messages in WPF
                string result = null;

                //Checks if the validation applies to edit mode
                if (InEditMode)
                {
                    // If a property name is presented at the start of either of these conditionals, its validation has been previously satisfied.
                    // If these are set to false again (which was initialised in the constructor),
                    // the validation may fail in the subsequent condition statement that validates this same property.
                    switch (propertyName)
                    {
                        case "EditCode":
                            // We start out by assuming the property validation is satisfied,
                            // and if subsequently the property fails a validation it will be evaluated further below.
                            _codeValid = true;

                            // An empty code fails first. Only a non-empty code is checked for a
                            // duplicate code-and-name pair among the other rows.
                            if (string.IsNullOrEmpty(EditCode))
                            {
                                result = "Code cannot be empty";
                                _codeValid = false;
                            }
                            else if (CheckForDuplicateCodeAndName())
                            {
                                _codeValid = false;
                                result =
                                    "The entity code and name combination already exists in the list. Please enter a different code.";
                            }
                            break;
                        case "EditName":
                            _nameValid = true;

                            // Name shares the duplicate rule with code. Changing one field updates
                            // the other field's flag only when WPF re-queries that other property.
                            if (string.IsNullOrEmpty(EditName))
                            {
                                result = "Name cannot be empty";
                                _nameValid = false;
                            }

                            else if (CheckForDuplicateCodeAndName())
                            {
                                _nameValid = false;
                                result =
                                    "The entity code and name combination already exists in the list. Please enter a different name.";
                            }
                            break;
                        case "EditActiveFrom":
                            _activefromDateValid = true;

                            // The dates are optional as a pair: both empty is valid, a From
                            // without a To is an error, and the range is compared only when both
                            // exist.
                            if (EditActiveFrom != null)
                            {

                                if (EditActiveTo == null)
                                {
                                    _activefromDateValid = false;
                                    result = "Please enter Active To Date";
                                }
                                else if (!CheckActiveToIsGreaterThanActiveFrom())
                                {
                                    _activefromDateValid = false;
                                    result = "Active From Date should be less than Active To Date";
                                }
                            }
                            break;
                        case "EditActiveTo":
                            _activeToDateValid = true;

                            // This mirrors the From case from the To side, with its own message;
                            // the paired setters keep both sides re-validated.
                            if (EditActiveTo != null)
                            {

                                if (EditActiveFrom == null)
                                {
                                    _activeToDateValid = false;
                                    result = "Please enter Active From Date";
                                }
                                else if (!CheckActiveToIsGreaterThanActiveFrom())
                                {
                                    _activeToDateValid = false;
                                    result = "Active To Date should be greater than Active From Date";
                                }
                            }
                            break;
                        case "EditEntityIdentifier":
                            _entityIdentifierValid = true;
                            string pattern = string.Empty;
                            // Uses the selected scheme's own pattern if it has one. Otherwise it
                            // copies Pattern and ErrorMessage onto the selected scheme from the
                            // Organisations entry with the same description, and First throws if
                            // there is no such entry.
                            if (EditTypeOfOrganisation != null && !string.IsNullOrEmpty(EditTypeOfOrganisation.Pattern))
                            {
                                pattern = EditTypeOfOrganisation.Pattern;
                            }
                            else
                            {
                                var entities =
                                    Organisations.ToList()
                                        .Where(x => x.SchemeDescription == EditTypeOfOrganisation.SchemeDescription);
                                EntityScheme entity = entities.First();
                                pattern = EditTypeOfOrganisation.Pattern = entity.Pattern;
                                EditTypeOfOrganisation.ErrorMessage = entity.ErrorMessage;
                            }

                            // With a pattern, the identifier must be non-empty and contain a
                            // match; Regex.IsMatch finds a match anywhere unless the pattern
                            // anchors itself. The scheme's ErrorMessage is shown on failure, and
                            // without a pattern only an empty identifier is rejected.
                            if (!string.IsNullOrEmpty(pattern))
                            {
                                if (!string.IsNullOrEmpty(EditEntityIdentifier))
                                {
                                    _entityIdentifierValid = Regex.IsMatch(EditEntityIdentifier, pattern);
                                }
                                else
                                {
                                    _entityIdentifierValid = false;
                                }
                                if (!_entityIdentifierValid)
                                {
                                    result = EditTypeOfOrganisation.ErrorMessage;
                                }
                            }
                            else if (string.IsNullOrEmpty(EditEntityIdentifier))
                            {
                                _entityIdentifierValid = false;
                                result = Resources.NewDocumentWizardViewModelEntityIDEmptyErrorMessage;
                            }
                            break;
                        case "EditSchemeURL":
                            _entityURLValid = true;
                            // The URL is checked only for the Other scheme; every other scheme
                            // passes with whatever URL it carries.
                            if ((EditTypeOfOrganisation == null ? default(string) : EditTypeOfOrganisation.SchemeDescription) == "Other" && !UriHelper.IsUrl(EditTypeOfOrganisation.SchemeUri))
                            {
                                result = Resources.NewDocumentWizardViewModelInvalidUrlErrorMessage;
                                _entityURLValid = false;
                            }
                            break;
                    }
                }

                //Checks if the validation applies to add mode
                if (InAddMode)
                {
                    // Add mode repeats each edit case on the Add* buffer and writes the same
                    // shared flags.
                    switch (propertyName)
                    {
                        case "AddCode":
                            _codeValid = true;

                            if (string.IsNullOrEmpty(AddCode))
                            {
                                result = "Code cannot be empty";
                                _codeValid = false;
                            }
                            else if (CheckForDuplicateCodeAndName())
                            {
                                _codeValid = false;
                                result =
                                    "The entity code and name combination already exists in the list. Please enter a different code.";
                            }

                            break;
                        case "AddName":
                            _nameValid = true;

                            if (string.IsNullOrEmpty(AddName))
                            {
                                result = "Name cannot be empty";
                                _nameValid = false;
                            }

                            else if (CheckForDuplicateCodeAndName())
                            {
                                _nameValid = false;
                                result =
                                    "The entity code and name combination already exists in the list. Please enter a different name.";
                            }

                            break;

                        case "AddActiveFrom":
                            _activefromDateValid = true;

                            if (AddActiveFrom != null)
                            {

                                if (AddActiveTo == null)
                                {
                                    _activefromDateValid = false;
                                    result = "Please enter Active To Date";
                                }
                                else if (!CheckActiveToIsGreaterThanActiveFrom())
                                {
                                    _activefromDateValid = false;
                                    result = "Active From Date should be less than Active To Date";
                                }
                            }
                            break;
                        case "AddActiveTo":
                            _activeToDateValid = true;

                            if (AddActiveTo != null)
                            {

                                if (AddActiveFrom == null)
                                {
                                    _activeToDateValid = false;
                                    result = "Please enter Active From Date";
                                }
                                else if (!CheckActiveToIsGreaterThanActiveFrom())
                                {
                                    _activeToDateValid = false;
                                    result = "Active To Date should be greater than Active From Date";
                                }
                            }
                            break;
                        case "AddEntityIdentifier":
                            _entityIdentifierValid = true;
                            string pattern = string.Empty;

                            // Same pattern lookup as edit mode. The fallback writes the pattern
                            // and message onto the selected add scheme, so later queries take the
                            // first branch.
                            if (AddTypeOfOrganisation != null && !string.IsNullOrEmpty(AddTypeOfOrganisation.Pattern))
                            {
                                pattern = AddTypeOfOrganisation.Pattern;
                            }
                            else
                            {
                                var entities =
                                    Organisations.ToList()
                                        .Where(scheme => scheme.SchemeDescription == AddTypeOfOrganisation.SchemeDescription);
                                EntityScheme entity = entities.First();
                                pattern = AddTypeOfOrganisation.Pattern = entity.Pattern;
                                AddTypeOfOrganisation.ErrorMessage = entity.ErrorMessage;
                            }

                            if (!string.IsNullOrEmpty(pattern))
                            {
                                if (!string.IsNullOrEmpty(AddEntityIdentifier))
                                {
                                    _entityIdentifierValid = Regex.IsMatch(AddEntityIdentifier, pattern);
                                }
                                else
                                {
                                    _entityIdentifierValid = false;
                                }
                                if (!_entityIdentifierValid)
                                {
                                    result = AddTypeOfOrganisation.ErrorMessage;
                                }
                            }
                            else if (string.IsNullOrEmpty(AddEntityIdentifier))
                            {
                                _entityIdentifierValid = false;
                                result = Resources.NewDocumentWizardViewModelEntityIDEmptyErrorMessage;
                            }

                            break;
                        case "AddSchemeURL":
                            _entityURLValid = true;
                            // The null-conditional makes a missing scheme compare as not Other, so
                            // the URL passes until a scheme is chosen.
                            if (AddTypeOfOrganisation?.SchemeDescription == "Other" && !UriHelper.IsUrl(AddTypeOfOrganisation.SchemeUri))
                            {
                                result = Resources.NewDocumentWizardViewModelInvalidUrlErrorMessage;
                                _entityURLValid = false;
                            }
                            break;
                    }
                }

                // Raised on every call so anything bound to FormIsValid re-reads it after each
                // field check.
                OnPropertyChanged("FormIsValid");
                return result;

            #endregion
            }
        }
        /// <summary>
        /// Builds dependent state before passing each notification on. A country change reloads
        /// organisations, a new organisation list resets both type selections, choosing Other fills
        /// a default URL, and a grid selection fills the whole Edit buffer. The base call runs
        /// last, after the dependent properties have raised their own notifications.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AddCountryOfIncorporation":
                    LoadOrganisations(AddCountryOfIncorporation);
                    break;
                case "EditCountryOfIncorporation":
                    LoadOrganisations(EditCountryOfIncorporation);
                    break;
                case "Organisations":
                    // Index 0 exists after LoadOrganisations because Other is always added. Both
                    // buffers are reset, so changing either country also resets the other mode's
                    // type of organisation.
                    AddTypeOfOrganisation = _organisations[0];
                    EditTypeOfOrganisation = _organisations[0];
                    break;
                case "AddTypeOfOrganisation":
                    if (AddTypeOfOrganisation.SchemeDescription == "Other")
                    {
                        // Choosing Other fills in a default scheme URL; the AddSchemeURL setter
                        // writes it into the Other scheme object itself.
                        AddSchemeURL = "http://www.example.org/";
                    }
                    break;
                case "EditTypeOfOrganisation":
                    if (EditTypeOfOrganisation.SchemeDescription == "Other")
                    {
                        EditSchemeURL = "http://www.example.org/";
                    }
                    break;
                case "GridSelectedItem":
                    // Copies every field of the selected row into the Edit buffer, and the order
                    // matters. Setting EditCountryOfIncorporation reloads Organisations and resets
                    // EditTypeOfOrganisation to the first scheme, so the row's type must be
                    // assigned after the country, and the URL after the type.
                    if (GridSelectedItem != null)
                    {
                        EditCode = GridSelectedItem.Code;
                        EditName = GridSelectedItem.Name;
                        EditYearEnd = GridSelectedItem.YearEnd;
                        EditTemplate = GridSelectedItem.Template;
                        // Periods is rebuilt as a new collection for the reporting type's
                        // frequency before the row's stored period names are matched against it.
                        _periods = new ObservableCollection<Period>();
                        foreach (Period p in _enterpriseWindowsService.GetPeriods(CurrentSelectedReportingType.ReportingType.FrequencyId.ToString()))
                        {
                            _periods.Add(p);
                        }
                        OnPropertyChanged("Periods");
                        // Dates are matched by trimmed period name because rows store names rather
                        // than Ids. Like the currency, scale, country and type lookups below,
                        // First throws when nothing matches.
                        EditActiveFrom = (GridSelectedItem.ActiveFromDate == null) ? null : (Periods.Where(p => p.Name.Trim() == GridSelectedItem.ActiveFromDate.Trim()).First());
                        EditActiveTo = (GridSelectedItem.ActiveToDate == null) ? null : (Periods.Where(p => p.Name.Trim() == GridSelectedItem.ActiveToDate.Trim()).First());
                        EditReportingCurrency = ReportingCurrencies.Where(curr => curr.Id == GridSelectedItem.CurrencyId).First();
                        EditReportingScale = ReportingScales.Where(sc => sc.Value == GridSelectedItem.DefaultScale).First();
                        EditCountryOfIncorporation = Countries.Where(country => country.Code == GridSelectedItem.CountryCode).First();
                        EditTypeOfOrganisation = Organisations.Where(org => org.SchemeDescription == GridSelectedItem.TypeOfOrganisation).First();
                        // Setting EditSchemeURL writes the row's URL into the chosen scheme
                        // object's SchemeUri, after any default the Other handler applied.
                        EditSchemeURL = GridSelectedItem.EntityURL;
                        EditEntityIdentifier = GridSelectedItem.EntityIdentifier;
                    }
                    break;
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Gets the reporting currency.
        /// </summary>
        /// <param name="currencyId">The currency identifier.</param>
        /// <returns>reportingCurrency</returns>
        internal string GetReportingCurrency(string currencyId)
        {
            // Returns the description of the currency with this Id, or null when no currency
            // matches.
            return
                ReportingCurrencies.Where(curr => curr.Id == currencyId).Select(curr => curr.Numerator.Description).FirstOrDefault();
        }

        internal string GetReportingScale(int defaultScale)
        {
            // Returns the description of the scale with this value, or null when no scale matches.
            return ReportingScales.Where(sc => sc.Value == defaultScale).Select(sc => sc.Description).FirstOrDefault();
        }

        /// <summary>
        /// Gets the country.
        /// </summary>
        /// <param name="countryCode">The country code.</param>
        /// <returns>country</returns>
        internal string GetCountry(string countryCode)
        {
            // Returns the name of the country with this code, or null when no country matches.
            return Countries.Where(co => co.Code == countryCode).Select(co => co.Name).FirstOrDefault();
        }
    }
}
