/*
 * Holds the state of the ribbon application menu view model. Unity supplies some services through
 * [Dependency] properties and others through readonly fields that are fixed at construction.
 * Private fields back the ribbon toggle states, the backstage panes, the busy indicator and the
 * editor caret and selection positions. A further group of fields backs editing of the contextual
 * selected tag: its entity, unit, period, anchor, enumeration members and hypercubes. Public
 * events let subscribers react to changes, such as the selected tag's data object or the pinning
 * of the segments outline panel.
 */
using GalveRia.Commands.Contracts;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit.Keyboard;
using Unity;
using Polly;
using Prism.Events;
using GalveRia.Commands;
using Common;
using Common.Collections;
using Common.Events;
using Common.Extensions;
using Common.Interfaces;
using Controls.TableEditor;
using Data;
using Data.Enums;
using Data.Events;
using Data.Interfaces;
using GalveRia.DataAdaptorConfiguration;
using DataAdaptors;
using Dialogs;
using DocumentSegments;
using DocumentSegments.Contracts.Events;
using Excel;
using GalveRia.ExplorerPanel;
using FixedFormatTables;
using FixedFormatTables.Contracts;
using RecentDocuments.Contracts;
using Services;
using Services.Application;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Events;
using Services.Contracts.TaxonomyLicensing;
using Services.Contracts.Mapping;
using Services.Contracts.MessagePanel;
using Services.Contracts.Taxonomy;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.DocumentTables;
using Services.Presentation.Contracts.Events;
using Services.Serialization.Contracts.TaxonomyLoading;
using Services.Tagging;
using Tagging.Contracts.Scales;
using Tagging.Contracts.Units;
using TaxonomyData;
using TaxonomyData.Enums;
using GalveRia.ViewModelInfrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.UI;

namespace GalveRia
{
    public partial class ApplicationMenuViewModel : Common.ViewModelInfrastructure.ViewModel, IDataErrorInfo, IBulkUpdateManager, IReportingSettingsService, ITaxonomyTaggingModeService,
                                                       IHandles<CurrentDocumentSegmentChangedEvent>, IHandles<SegmentCreatedAndAddedToHierarchyEvent>, IHandles<AnchorsCollectionChangedEvent>,
                                                       IHandles<TagsCollectionChangedEvent>, IHandles<BackstageStatusChangeRequestedEvent>, IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>,
                                                       IHandles<CurrentDocumentChangedEvent>, IHandles<ChangeSelectionRequestedEvent>, IHandles<UpdateTagsRequestedEvent>,
                                                       IHandles<MigrateInitializedTablesRequestedEvent>, IHandles<DocumentTablesInitializedEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>, IHandles<DocumentLockChangedEvent>,
                                                       IHandles<ActiveTaxonomyChangedEvent>, IDocumentEditorStateAware
    {
        /// <summary>
        /// Both constants are compile-time values, so their literals are copied into every place
        /// that uses them.
        /// </summary>
        private const string SelectionChangedEventName = "SelectionChanged";
        private const int TimerThreshold = 300;

        /// <summary>
        /// Backing field for TaxonomyService; it is written only through that property's setter,
        /// which also hooks the service's ForceUiPump event.
        /// </summary>
        private ITaxonomyService _taxonomyService;
        private ITagUnitService _tagUnitService;
        

        #region Dependencies

        /// <summary>
        /// Unity assigns [Dependency] properties after the constructor has run, so these properties
        /// are still null while the constructor executes.
        /// </summary>
        [Dependency]
        public GenericILog<ApplicationMenuViewModel> Logger { get; set; }

        [Dependency]
        public ITaxonomyService TaxonomyService
        {
            get
            {
                return _taxonomyService;
            }
            set
            {
                _taxonomyService = value;
                // The handler is attached only for a non-null service, so assigning null just
                // clears the field.
                if (_taxonomyService != null)
                {
                    // Every assignment of a non-null service adds one more subscription to that
                    // service's ForceUiPump event.
                    _taxonomyService.ForceUiPump += _taxonomyService_ForceUiPump;
                }
                // The change notification is raised on every assignment, including null and
                // repeated assignments of the same instance.
                OnPropertyChanged("TaxonomyService");
            }
        }

        [Dependency]
        public ITaxonomyLicensingService TaxonomyLicensing { get; set; }

        [Dependency]
        public IXmlSerializationService XmlService { get; set; }

        [Dependency]
        public IAuthorSettings AuthorSettings
        {
            get { return _authorSettings; }
            // Stores into _authorSettings and always raises the notification, with no check that
            // the value actually changed.
            set
            {
                _authorSettings = value;
                OnPropertyChanged("AuthorSettings");
            }
        }

        /// <summary>
        /// Readonly, so these service references can only be assigned during construction and stay
        /// fixed for the lifetime of the view model.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IValidationService _validationService;
        private readonly ILicensingService _licenseService;
        private readonly TaxonomyViewModel _taxonomyViewModel;
        private readonly IDataService _dataService;
        private readonly IReportVariableService _reportVariableService;
        private readonly IMappingService _mappingService;
        private readonly IMessageService _messageService;
        private readonly IMessagePanel _messagePanel;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly ISegmentTagsSynchronizationService _segmentTagsSynchronizationService;
        private readonly IAnchorPositionService _anchorPositionService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly ITagsUpdateService _tagsUpdateService;
        private readonly IDataObjectScalesService _dataObjectScaleService;
        private readonly IDataConnectionsService _dataConnectionsService;
        private readonly IRatDocumentService _documentService;
        private readonly IXbrlTagFactory _xbrlTagFactory;
        /// <summary>
        /// Holds a factory delegate rather than an adaptor; an adaptor is obtained only when the
        /// delegate is invoked.
        /// </summary>
        private readonly Func<ManualDataAdaptor> _manualDataAdaptorFactory;
        private readonly IFreeFormatTableAnchorService _freeFormatTableAnchorService;

        private readonly ITagUnitUpdateService _tagUnitUpdateService;
        private readonly ITableSelectionStatusService _tableSelectionStatusService;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;

        /// <summary>
        /// Not readonly, unlike the neighbouring dependencies, so this view model can be replaced
        /// after construction.
        /// </summary>
        private DataAdaptorViewModel _dataAdaptorViewModel;
        private readonly ITaxonomyRegisterService _taxonomyRegisterService;
        private readonly IBusyService _busyService;
        private readonly Func<IRecentDocumentsAndPlacesViewModel> _recentDocumentsAndPlacesViewModelFactory;
        /// <summary>
        /// Each invocation of this factory must pass a bool argument to obtain a print command.
        /// </summary>
        private readonly Func<bool, IPrintDocumentCommand> _printDocumentCommandFactory;
        private readonly IApplicationModeState _applicationModeState;

        #endregion

        #region Private Members
        
        private ExplorerPanelViewModel _explorerViewModel;

        /// <summary>
        /// Keeps a reference to a Telerik rich text editor control, alongside the tables editor
        /// view model below.
        /// </summary>
        private RadRichTextBox _currentActiveEditor;
        private TablesDocumentEditorViewModel _tdevm;

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread it was created on, so its handler
        /// may touch UI objects directly.
        /// </summary>
        private DispatcherTimer _selectionTimer;

        /// <summary>
        /// Readonly, so this flag can only be set during construction.
        /// </summary>
        private readonly bool _isConstructing;
        private bool _isUpdatingContextualSelectedTagDataObject;
        private bool _isDocumentSegmentsOutlinePanelPinned;
        private bool _doesDocumentContainSelection;
        /// <summary>
        /// These are nullable, so an unrecorded caret position or selection length stays distinct
        /// from a real value of zero.
        /// </summary>
        private int? _docPositionInt;
        private int? _selectedTextLength;
        private int? _docEndPositionInt;
        private bool _runRefreshLinksForSelectedTablesOnly;
        /// <summary>
        /// Typed as WPF Visibility rather than bool so it can be bound directly to an element's
        /// visibility; its default is Visible, the enum's zero value.
        /// </summary>
        private Visibility _isEnterpriseEdition;
        private string _contextualSelectedTagAnchorName;
        private bool _isExpandingRows;
        private bool _isWindowClosing;
        private bool _isInWindowClosingProcess;
        private DocumentEditorType _activeDocumentEditorType;
        private bool _previousTrackChange;
        private bool _isCheckedTrackChangesButton;
        private bool _keepOpenSecondarySplitButton;
        private bool _viewBookmarkEnabled;
        private bool _isValueEditorControlInShortcutEditMode;
        private bool _isRollingForward;
        private bool _enableSpellCheckingButton;
        private bool _isWorking;
        /// <summary>
        /// Defaults to TimeSpan.Zero until assigned.
        /// </summary>
        private TimeSpan _displayAfter;
        private string _busyMessage;
        /// <summary>
        /// Like every unassigned bool field here, it starts as false, so the interface counts as
        /// disabled until something sets it.
        /// </summary>
        private bool _isInterfaceEnabled;
        private bool _isApplicationMenuSecondaryTagsSplitButtonOpen;
        private bool _dataTagsPaneHidden;
        private bool _mappingPanelHidden;
        private bool _reportPaneHidden;

        private bool _isNoteColumnInCreationMode;
        private bool _isCreationMode;
        private bool _showHelpBackstage;
        private bool _showNewBackstage;
        /// <summary>
        /// An ObservableCollection raises CollectionChanged on each add or remove, so bound lists
        /// update without a property change notification.
        /// </summary>
        private ObservableCollection<NewDocumentWizardParameter> _availableTemplates;
        private bool _showRecentBackstage;
        private bool _optionsEnabled;
        private bool _isBackstageOpen;

        /// <summary>
        /// Checked states for the character formatting toggle buttons.
        /// </summary>
        private bool _boldIsChecked;
        private bool _italicsIsChecked;
        private bool _underlineIsChecked;

        /// <summary>
        /// The four alignment flags are separate fields, and nothing in these declarations keeps
        /// only one of them true.
        /// </summary>
        private bool _alignLeftIsChecked;
        private bool _alignCentreIsChecked;
        private bool _alignRightIsChecked;
        private bool _alignJustifyIsChecked;

        /// <summary>
        /// The three list flags are likewise independent fields.
        /// </summary>
        private bool _bulletedListIsChecked;
        private bool _numberedListIsChecked;
        private bool _multilineListIsChecked;

        private bool _spellCheckEnabled;

        /// <summary>
        /// Holds WPF FontFamily objects, which can serve as items for a font chooser.
        /// </summary>
        private List<FontFamily> _fonts;

        private IAuthorSettings _authorSettings;

        private XbrlEntity _currentEntity;
        private XbrlPeriod _currentPeriod;

        /// <summary>
        /// Two separate unit lists are kept: a Collection and a List.
        /// </summary>
        private Collection<XbrlUnit> _applicationUnits;
        private List<XbrlUnit> _filteredUnits;

        private XbrlUnit _currentCurrency;

        /// <summary>
        /// These collections back the tags being edited and the tags chosen in the contextual
        /// selection; the fields after them describe the selected tag's context.
        /// </summary>
        private ObservableCollection<IXbrlDisplayItem> _tagsForEdit;
        private ObservableCollection<IXbrlDisplayItem> _contextualSelectedTags;
        private XbrlEntity _contextualSelectedTagEntity;
        private XbrlUnit _contextualSelectedTagUnit;
        private XbrlPeriod _contextualSelectedTagPeriod;
        /// <summary>
        /// Two flags are kept here: one records whether the reverse signage convention may be
        /// applied and the other whether it is applied.
        /// </summary>
        private bool _contextualSelectedTagCanUseReverseSignageConvention;
        private bool _contextualSelectTagUseReverseSignageConvention;
        /// <summary>
        /// Stores the period type that is valid for the selected tag, kept separately from the
        /// chosen period itself.
        /// </summary>
        private PeriodType _contextualSelectedTagValidPeriodType;
        private bool _contextualSelectedTagDataObjectAdaptorTypeCanChange;
        private List<string> _dataTagAnchors;
        private ITagAnchor _contextualSelectedTagAnchor;
        /// <summary>
        /// Uses the SyncObservableCollection type rather than a plain ObservableCollection.
        /// </summary>
        private SyncObservableCollection<TaxonomyData.EnumMember> _contextualSelectedTagItems;
        private ObservableCollection<HypercubeNode> _contextualSelectedTagHypercubes;
        /// <summary>
        /// Each event field is null until something subscribes, so raising one requires a null
        /// check.
        /// </summary>
        public event EventHandler<EventArgs> ContextualSelectedTagDataObjectChanged;
        public event EventHandler<EventArgs> FocusToFontSize;
        public event EventHandler<EventArgs> CloseSecondaryTagsSplitButton;
        public event EventHandler<EventArgs> SelectSecondaryTagsTreeViewItem;
        public event EventHandler<EventArgs> UpdateDataTags;
        public event EventHandler<EventArgs> CloseTheDataAdaptorsDropDown;
        public event EventHandler<EventArgs> CancelGridEdit;
        /// <summary>
        /// Unlike the other events, this one carries a RefreshAnchorBasedCollectionEventArgs
        /// payload instead of plain EventArgs.
        /// </summary>
        public event EventHandler<Data.RefreshAnchorBasedCollectionEventArgs> RefreshAnchorBasedCollection;

        public event EventHandler<EventArgs> UnSelectAllFloatingPanes;
        public event EventHandler<EventArgs> ConnectionsChanged;
        /// <summary>
        /// Carries IsPinnedEventArgs and pairs with the _isDocumentSegmentsOutlinePanelPinned field
        /// declared above.
        /// </summary>
        public event EventHandler<IsPinnedEventArgs> IsDocumentSegmentsOutlinePanelPinnedChanged;

        /// <summary>
        /// View toggles for grid lines, row and column suppression, drag resizing and formatting
        /// symbols.
        /// </summary>
        private bool _shouldShowGridLines;
        private bool _rowAndColumnSupressionEnabled;
        private bool _dragResizeEnabled;
        private bool _shouldShowFormattingSymbols;
        private PaneType _activePane;
        /// <summary>
        /// A list of language names as strings, observable so bound views follow additions.
        /// </summary>
        private ObservableCollection<string> _supportedLanguages;

        /// <summary>
        /// These command fields are not readonly, so each can be created or replaced after
        /// construction.
        /// </summary>
        private ApplyBorderCommand _applyBorderCommand;
        private readonly IDocumentTableSelectionService _tableSelectionService;

        private RatChangeParagraphBackgroundColorCommand _ratChangeParagraphBackgroundColorCommand;
        /// <summary>
        /// Wraps a Telerik rich text box command in the RichTextBoxCommandWrapper type.
        /// </summary>
        private ViewModelInfrastructure.RichTextBoxCommandWrapper<ChangePageMarginsTypeCommand> _changePageMarginsTypeCommand;
        /// <summary>
        /// Keeps the current bookmark highlighting mode, next to the flag for an ESEF-based
        /// taxonomy and the track changes command.
        /// </summary>
        private BookmarkHighlightingMode _bookmarkHighlightingMode;
        private bool _isEsefBasedTaxonomy;
        private RatToggleTrackChangesCommand _ratToggleTrackChangesCommand;


        #endregion Private Members



    }
}
