/*
 * Sets up the application menu view model's default state, commands, selection timer and dialog
 * interaction requests, and exposes the properties the ribbon and backstage bind to. Most ribbon
 * group enable flags are computed getters that combine three things: whether a document is open,
 * whether that document is not a DPM document, and IsInterfaceEnabled. Because these getters keep
 * no state, a binding only re-reads them when some code raises PropertyChanged for their names.
 * Settable properties store into backing fields and raise PropertyChanged by name; a few also
 * persist settings, refresh the editor, or gate the change behind a license check. Some services
 * are resolved from the Unity container on first use and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using FlexCel.Core;
using FlexCel.Render;
using log4net;
using Unity;
using Polly;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using GalveRia;
using DataAdaptors.Common;
using Dialogs.NewDocumentWizard;
using Dialogs.NewDocumentWizard.ViewModels;
using Services.Application.Contracts;
using Services.Presentation.Contracts;
using Sql;
using SuccincT.Functional;

namespace GalveRia
{
	using Common;
	using Common.ViewModelInfrastructure;
	using Common.Extensions;
	using Common.Commands;
	using Common.Collections;
	using Common.Events;
	using Data;
	using Data.Events;
	using Properties;
	using Services.Contracts;
	using Services.Application;
	using Services.Application.Events;
	using Services.Presentation;
	using DataAdaptors.Common.Contracts;
	using Calculations.Contracts;
	using FixedFormatTables.Contracts;
	using DocumentSegments.Contracts.Events;
	using ExplorerPanel;
	using Services.Presentation.Contracts.Events;
	using Services.Contracts.Events;
	using TaxonomyData;
	using Tagging.Contracts;
	using Tagging.Contracts.Units;
	using Telerik.Windows.Documents.Layout;
	using System.Windows.Documents;
	using DocumentManagement.Contracts.Events;
	using Services;
	using Validation.Contracts;
	using System.IO;

	public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo, IBulkUpdateManager, IReportingSettingsService, ITaxonomyTaggingModeService, IHandles<CurrentDocumentSegmentChangedEvent>, IHandles<SegmentCreatedAndAddedToHierarchyEvent>, IHandles<AnchorsCollectionChangedEvent>, IHandles<TagsCollectionChangedEvent>, IHandles<BackstageStatusChangeRequestedEvent>, IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>, IHandles<CurrentDocumentChangedEvent>, IHandles<ChangeSelectionRequestedEvent>, IHandles<UpdateTagsRequestedEvent>, IHandles<MigrateInitializedTablesRequestedEvent>, IHandles<DocumentTablesInitializedEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>, IHandles<DocumentLockChangedEvent>, IHandles<ActiveTaxonomyChangedEvent>, IDocumentEditorStateAware
	{
		#region Constructor

		/// <summary>
		/// Assigns defaults, mostly through the properties, so their setter side effects run here
		/// too. For example, ShouldShowAllFieldCodes writes into _currentDocumentEditorService,
		/// which must therefore already be assigned when this runs.
		/// </summary>
		void InitializeFieldsAndProperties()
		{
			IsEnterpriseEdition = System.Windows.Visibility.Collapsed;
			ViewBookmarkEnabled = true;
			IsRollingForward = false;
			// Takes one snapshot of the fonts registered with Telerik at construction; the Fonts
			// getter sorts this list on each read.
			_fonts = new List<System.Windows.Media.FontFamily>(Telerik.Windows.Documents.Layout.FontManager.GetRegisteredFonts());
			_filteredUnits = new List<XbrlUnit>();
			Units = new ObservableCollection<XbrlUnit>();
			_applicationUnits = new Collection<XbrlUnit>();
			// Resolves to a Configuration folder with a trailing backslash under the application's
			// base directory, so file names can be appended directly.
			ConfigurationBaseFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration\\");
			PeriodCategories = new ObservableCollection<PeriodCategory>();
			_contextualSelectedTagItems = new SyncObservableCollection<EnumMember>();
			_contextualSelectedTagHypercubes = new ObservableCollection<HypercubeNode>();
			IsApplicationMenuSecondaryTagsSplitButtonOpen = false;
			IsExpandingRows = false;
			OptionsEnabled = true;
			ShowHelpBackstage = false;
			ShowNewBackstage = false;
			ShowRecentBackstage = true;
			// Gridlines and formatting-symbol visibility start from the user's saved settings
			// rather than fixed defaults.
			ShouldShowGridLines = Settings.Default.ViewGridlines;
			RowAndColumnSupressionEnabled = true;
			DragResizeEnabled = false;
			ShouldShowFormattingSymbols = Settings.Default.ViewFormattingSymbols;
			IsNoteColumnInCreationMode = true;
			// The setter returns early when the editor service already holds false, so this only
			// writes through when the service currently shows field codes.
			ShouldShowAllFieldCodes = false;
			_previousTrackChange = false;
			// The setter first copies the current field into _previousTrackChange, so after this
			// line and the one above, both values are false.
			IsCheckedTrackChangesButton = false;
			ActiveDocumentEditorType = Telerik.Windows.Documents.UI.DocumentEditorType.Main;
			_availableTemplates = new ObservableCollection<NewDocumentWizardParameter>();
			AvailableAdaptors = new ObservableCollection<DataAdaptorInfo>();
			_dataTagAnchors = new List<string>();
			ReportPaneHidden = false;
			IsWorking = false;
			IsInterfaceEnabled = true;
			EnableSpellCheckingButton = false;
			SelectionMonitoringSuspended = false;
			MappingPanelHidden = true;
			// Private setter with no change notification: a binding sees only the value present
			// when it first reads.
			CanSaveDocument = true;
		}

		/// <summary>
		/// Creates the ribbon and menu commands. Those with a CanExecute predicate are re-evaluated
		/// by Prism only when their can-execute change is raised. RefreshLinksCommand is the only
		/// asynchronous one.
		/// </summary>
		void InitializeCommands()
		{
			ExitCommand = new DelegateCommand(ExecuteExitCommand, CanExecuteExitCommand);
			AcceptHypercubeChanges = new DelegateCommand(ExecuteAcceptHypercubeChanges, CanExecuteAcceptHypercubeChanges);
			CancelHypercubeChanges = new DelegateCommand(ExecuteCancelHypercubeChanges, CanExecuteCancelHypercubeChanges);
			ChangeLicenseCommand = new DelegateCommand(ExecuteChangeLicenseCommand, CanExecuteChangeLicenseCommand);
			LaunchUserGuide = new DelegateCommand(ExecuteLaunchUserGuideCommand);
			LaunchQuickStartGuide = new DelegateCommand(ExecuteLaunchQuickStartGuide);
			LaunchEmail = new DelegateCommand(ExecuteLaunchEmailCommand);
			LaunchPortal = new DelegateCommand(ExecuteLaunchPortalCommand);
			RefreshLinksCommand = new AsyncRelayCommand(ExecuteRefreshLinksAsync);
			RefreshLinksCurrentTableCommand = new DelegateCommand(ExecuteRefreshLinksCurrentTableCommand);
			RefreshLinksForSelectedTablesCommand = new DelegateCommand(ExecuteRefreshLinksForSelectedTablesCommand);
			EditTemplateCommand = new DelegateCommand(ExecuteEditTemplateCommand, CanExecuteEditTemplateCommand);
			ShowTemplateInFolderCommand = new DelegateCommand(ExecuteShowTemplateInFolderCommand, CanExecuteShowTemplateInFolderCommand);
			CopyLabelXBRLMenuCommand = new DelegateCommand(ExecuteCopyLabelXBRLMenuCommand, CanExecuteCopyLabelXBRLMenuCommand);
			CopyIdXbrlMenuCommand = new DelegateCommand(DoCopyIdXbrlTag, CanCopyIdXbrlTag);
			FindInTaxonomyXBRLMenuCommand = new DelegateCommand(ExecuteFindInTaxonomyXBRLMenuCommand, CanExecuteFindInTaxonomyXBRLMenuCommand);
			UpdateCalculationsCommand = new DelegateCommand(ExecuteUpdateCalculations, CanExecuteUpdateCalculations);
			ShowAutoTagPaneCommand = new DelegateCommand(DoShowAutoTagPane);
			AddReportLabelsContextMenuCommand = new DelegateCommand(DoAddReportLabelsCommand, CanAddReportLabelsCommand);
			// These ribbon items must receive the command instances created above, so these
			// assignments have to stay after the commands are built.
			EditTemplate.BoundCommand = EditTemplateCommand;
			ShowTemplateInFolder.BoundCommand = ShowTemplateInFolderCommand;
			UpdateAllCalculations.BoundCommand = UpdateCalculationsCommand;
		}

		void AttachHandlers()
		{
		}

		void InitializeTimers()
		{
			// TimeSpan(0,0,0,0,n) means n milliseconds, so the interval is TimerThreshold
			// milliseconds. The timer is only created and wired here and is not started.
			_selectionTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal) { Interval = new TimeSpan(0, 0, 0, 0, TimerThreshold) };
			_selectionTimer.Tick += _selectionTimer_Tick;
		}

		void InitializeRequests()
		{
			// MainModule registers the wizard's dialog under this key; its trigger shows the wizard.
			CreateNewDocumentRequest = _container.Resolve<IInteractionDialogService>().GetInteractionRequest<InteractionRequest<Confirmation>>("NewDocumentWizardDialog");
			// Looks up the filing indicators dialog by the view name exported from the
			// fixed-format tables contracts, resolving the dialog service from the container a
			// second time.
			ShowManageFilingIndicatorsDialogRequest = _container.Resolve<IInteractionDialogService>()
				.GetInteractionRequest<InteractionRequest<Confirmation>>(FixedFormatTables.Contracts.ViewNames.ManageFilingIndicatorsDialogViewName);
		}

		#endregion Constructor

		#region Bindable Properties and Fields

		/// <summary>
		/// Persists the preference immediately, so it survives restarts. The early return skips
		/// both the settings write and the Save call when the value has not changed.
		/// </summary>
		public bool ShouldSpellCheckAsYouType
		{
			get
			{
				return _shouldSpellCheckAsYouType;
			}
			set
			{
				if (!SetValue(ref _shouldSpellCheckAsYouType, value, "ShouldSpellCheckAsYouType"))
				{
					return;
				}

				Settings.Default.ShouldSpellCheckAsYouType = value;
				Settings.Default.Save();
			}
		}

		/// <summary>
		/// Refreshes the editor only when the mode actually changes, so existing bookmarks are
		/// redrawn with the new highlighting.
		/// </summary>
		public BookmarkHighlightingMode BookmarkHighlightingMode
		{
			get
			{
				return this._bookmarkHighlightingMode;
			}

			set
			{
				if (!SetValue(ref _bookmarkHighlightingMode, value, "BookmarkHighlightingMode"))
				{
					return;
				}
				NewEditor.Refresh();
			}
		}

		public ApplicationMode ApplicationModeState
		{
			get
			{
				return _applicationModeState.ApplicationMode;
			}
		}

		/// <summary>
		/// The first access resolves the service from the container and caches it through the
		/// null-coalescing assignment; later reads return the cached instance.
		/// </summary>
		private ITagUnitService TagUnitService
		{
			get
			{
				return _tagUnitService ?? (_tagUnitService = _container.Resolve<ITagUnitService>());
			}
		}

		/// <summary>
		/// Get-only auto-property, so it can be assigned only during construction and the same
		/// instance is shared for the view model's lifetime.
		/// </summary>
		public BusyState BusyState { get; }

		public bool CanSaveDocument { get; private set; }

		/// <summary>
		/// Two stages. First it requires an open, non-DPM document, the caret inside a table, and a
		/// non-empty selection in the current segment. It then resets to false and re-enables only
		/// when the first and last selection ranges both start in cells of the same table. For
		/// example, a selection spanning two cells of one table yields true, while one that ends in
		/// a second table yields false.
		/// </summary>
		public bool CanApplyBorderToTable
		{
			get
			{
				var canApplyBorder = CurrentDocument != null && !CurrentDocument.IsDPMDocument && _tableSelectionStatusService.IsCaretPositionInsideTable && !CurrentDocument.CurrentSegment.Content.Selection.IsEmpty;
				if (canApplyBorder)
				{
					canApplyBorder = false;
					// Applying border is available only when the accual selection belongs to one table and it is not empty.
					// If the selection is more than one cell we can't apply borders
					if (Editor.ActiveDocumentEditor.Document.Selection.Ranges.First != null)
					{
						// GetCurrentTableCellBox gives null when a start position is not in a
						// table cell, which leaves the result false.
						var firstCell = Editor.ActiveDocumentEditor.Document.Selection.Ranges.First.StartPosition.GetCurrentTableCellBox();
						var lastCell = Editor.ActiveDocumentEditor.Document.Selection.Ranges.Last.StartPosition.GetCurrentTableCellBox();
						if (firstCell != null && lastCell != null)
						{
							// Walks cell to row to table through two Parent hops; the tables are
							// compared by reference.
							var firstCellTable = (Telerik.Windows.Documents.Model.Table)firstCell.AssociatedTableCell.Parent.Parent;
							var lastCellTable = (Telerik.Windows.Documents.Model.Table)lastCell.AssociatedTableCell.Parent.Parent;
							if (firstCellTable == lastCellTable)
							{
								canApplyBorder = true;
							}
						}
					}
				}
				return canApplyBorder;
			}
		}

		/// <summary>
		/// Falls back to the application default culture when no document is open or the document's
		/// culture is null or empty. For example, a document whose FormatCulture is "" reports
		/// Settings.Default.DefaultApplicationFormatCulture.
		/// </summary>
		public string ReportFormatCulture
		{
			get
			{
				if (CurrentDocument == null || string.IsNullOrEmpty(CurrentDocument.FormatCulture))
				{
					return Settings.Default.DefaultApplicationFormatCulture;
				}
				return CurrentDocument.FormatCulture;
			}
		}

		/// <summary>
		/// Raises PropertyChanged on every assignment, even when the value is unchanged.
		/// </summary>
		public bool RunRefreshLinksForSelectedTablesOnly
		{
			get { return _runRefreshLinksForSelectedTablesOnly; }
			set
			{
				_runRefreshLinksForSelectedTablesOnly = value;
				OnPropertyChanged("RunRefreshLinksForSelectedTablesOnly");
			}
		}
		/// <summary>
		/// For a non-DPM document the button is enabled outright. A DPM document needs the tables
		/// editor view model to hold at least one table. That view model is resolved and cached on
		/// first read, even when no document is open.
		/// </summary>
		public bool IsEnabledRefreshLinksButton
		{
			get
			{
				if (_tdevm == null)
				{
					_tdevm = _container.Resolve<TablesDocumentEditorViewModel>();
				}

				return CurrentDocument != null && (!CurrentDocument.IsDPMDocument || _tdevm.Tables.Count > 0);
			}
		}

		/// <summary>
		/// Shares one predicate with most of the group flags below: document open, not DPM,
		/// interface enabled. None of them has a setter, so only a PropertyChanged raised for each
		/// name refreshes its binding.
		/// </summary>
		public bool ClipboardGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool FontGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool ParagraphGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		/// <summary>
		/// Unlike the other flags, this one can be true with no document open, provided the
		/// interface is enabled and IsSelectTaxonomyButtonsAvailable is true. An open DPM document
		/// disables it.
		/// </summary>
		public bool SelectTaxonomyBtnEnabled
		{
			get { return IsInterfaceEnabled && (CurrentDocument == null || !CurrentDocument.IsDPMDocument) && IsSelectTaxonomyButtonsAvailable; }
		}

		public bool InsertTagsBtnOnHomeEnabled
		{
			get
			{
				return IsInterfaceEnabled && CurrentDocument != null && !CurrentDocument.IsDPMDocument;
			}
		}

		public bool DeleteTagsBtnOnHomeEnabled
		{
			get { return IsInterfaceEnabled && CurrentDocument != null && !CurrentDocument.IsDPMDocument; }
		}

		public bool TaggingPeriodGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool StylesGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool PagesGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool TablesGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool IllustrationsGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		/// <summary>
		/// Also requires the main editor, so the group is disabled while a header or footer editor
		/// is active.
		/// </summary>
		public bool TableOfContentsGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled && ActiveDocumentEditorType == Telerik.Windows.Documents.UI.DocumentEditorType.Main; }
		}

		public bool NoteNumberingGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool LinksGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool SymbolsGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool HeaderFooterGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool TextGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool PageSetUpGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool PageBackgroundGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool FootnotesGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool CitationsAndBibliographyGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool TableGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool ReportGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool DocumentViewsGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool FieldsGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool ProofingGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool CommentsGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool TrackChangesGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool ValidateGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		public bool TaxonomyTaggingModeGpEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && IsInterfaceEnabled; }
		}

		/// <summary>
		/// Returns false without touching the container unless IsEnterpriseEdition is Visible. Only
		/// then is the explorer panel view model resolved, cached, and asked whether it is loading.
		/// </summary>
		public bool IsBusyLoadingEnterprisePanels
		{
			get
			{
				var isBusy = false;
				if (IsEnterpriseEdition == Visibility.Visible)
				{
					if (_explorerViewModel == null)
					{
						this._explorerViewModel = _container.Resolve<GalveRia.ExplorerPanel.ExplorerPanelViewModel>();
					}
					isBusy = this._explorerViewModel.IsLoadingExplorerPanel;
				}
				return isBusy;
			}
		}
		/// <summary>
		/// A Visibility value used as an edition flag; it starts Collapsed, so enterprise-only
		/// checks such as IsBusyLoadingEnterprisePanels stay off until this is set to Visible.
		/// </summary>
		public Visibility IsEnterpriseEdition
		{
			get => this._isEnterpriseEdition;
			set
			{
				this._isEnterpriseEdition = value;
				OnPropertyChanged("IsEnterpriseEdition");
			}
		}
		public bool IsExpandingRows
		{
			get { return this._isExpandingRows; }
			set
			{
				this._isExpandingRows = value;
				OnPropertyChanged("IsExpandingRows");
			}
		}

		public bool IsWindowClosing
		{
			get { return _isWindowClosing; }
			set
			{
				_isWindowClosing = value;
				OnPropertyChanged("IsWindowClosing");
			}
		}

		public bool IsInWindowClosingProcess
		{
			get { return _isInWindowClosingProcess; }
			set
			{
				_isInWindowClosingProcess = value;
				OnPropertyChanged("IsInWindowClosingProcess");
			}
		}

		/// <summary>
		/// Also raises IsHeaderOrFooterEditorType because that getter derives from this value;
		/// TableOfContentsGpEnabled is not notified here.
		/// </summary>
		public Telerik.Windows.Documents.UI.DocumentEditorType ActiveDocumentEditorType
		{
			get
			{
				return _activeDocumentEditorType;
			}
			set
			{
				_activeDocumentEditorType = value;
				OnPropertyChanged("ActiveDocumentEditorType");
				OnPropertyChanged("IsHeaderOrFooterEditorType");
			}
		}

		public bool IsHeaderOrFooterEditorType
		{
			get
			{
				return ActiveDocumentEditorType == Telerik.Windows.Documents.UI.DocumentEditorType.Header || ActiveDocumentEditorType == Telerik.Windows.Documents.UI.DocumentEditorType.Footer;
			}
		}

		/// <summary>
		/// Each set, even with an unchanged value, first stores the old value in
		/// _previousTrackChange. For example, going from true to false leaves _previousTrackChange
		/// true.
		/// </summary>
		public bool IsCheckedTrackChangesButton
		{
			get
			{
				return _isCheckedTrackChangesButton;
			}
			set
			{
				_previousTrackChange = _isCheckedTrackChangesButton;
				_isCheckedTrackChangesButton = value;
				OnPropertyChanged("IsCheckedTrackChangesButton");
			}
		}
		public bool KeepOpenSecondarySplitButton
		{
			get
			{
				return _keepOpenSecondarySplitButton;
			}
			set
			{
				_keepOpenSecondarySplitButton = value;
				OnPropertyChanged("KeepOpenSecondarySplitButton");
			}
		}

		/// <summary>
		/// Computed on every read by inserting the product name into the localized resource format
		/// string.
		/// </summary>
		public string BackstageBulkExportDescription
		{
			get { return string.Format(GalveRia.Properties.Resources.ApplicationMenuViewBackstageExportBatchProcessCreateXBRLInstanceDocument, "GalveRia"); }
		}

		public bool ViewBookmarkEnabled
		{
			get { return _viewBookmarkEnabled; }
			set { _viewBookmarkEnabled = value; OnPropertyChanged("ViewBookmarkEnabled"); }
		}

		public bool IsValueEditorControlInShortcutEditMode
		{
			get { return _isValueEditorControlInShortcutEditMode; }
			set { _isValueEditorControlInShortcutEditMode = value; OnPropertyChanged("IsValueEditorControlInShortcutEditMode"); }
		}
		public bool IsRollingForward
		{
			get { return _isRollingForward; }
			set
			{
				_isRollingForward = value;
				OnPropertyChanged(nameof(IsRollingForward));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [enable spell checking button].
		/// </summary>
		/// <value>
		///   <c>true</c> if [enable spell checking button]; otherwise, <c>false</c>.
		/// </value>
		public bool EnableSpellCheckingButton
		{
			get { return _enableSpellCheckingButton; }
			set
			{
				_enableSpellCheckingButton = value;
				OnPropertyChanged("EnableSpellCheckingButton");
			}
		}

		/// <summary>
		/// IsWorking and IsInterfaceEnabled raise PropertyChanged only on an actual change, unlike
		/// most setters here.
		/// </summary>
		public bool IsWorking
		{
			get { return _isWorking; }
			set { if (_isWorking != value) { _isWorking = value; OnPropertyChanged("IsWorking"); } }
		}

		public TimeSpan DisplayAfter
		{
			get { return _displayAfter; }
			set { _displayAfter = value; OnPropertyChanged("DisplayAfter"); }
		}

		public string BusyMessage
		{
			get { return _busyMessage; }
			set { _busyMessage = value; OnPropertyChanged("BusyMessage"); }
		}

		/// <summary>
		/// Many group flags read this value, but its setter raises only its own name; their
		/// bindings refresh only if their names are raised elsewhere.
		/// </summary>
		public bool IsInterfaceEnabled
		{
			get { return _isInterfaceEnabled; }
			set { if (_isInterfaceEnabled != value) { _isInterfaceEnabled = value; OnPropertyChanged("IsInterfaceEnabled"); } }
		}

		public bool IsApplicationMenuSecondaryTagsSplitButtonOpen
		{
			get
			{
				return _isApplicationMenuSecondaryTagsSplitButtonOpen;
			}
			set
			{
				_isApplicationMenuSecondaryTagsSplitButtonOpen = value;
				OnPropertyChanged("IsApplicationMenuSecondaryTagsSplitButtonOpen");
			}
		}

		public bool DataTagsPaneHidden
		{
			get { return _dataTagsPaneHidden; }
			set
			{
				_dataTagsPaneHidden = value;
				OnPropertyChanged("DataTagsPaneHidden");
			}
		}

		/// <summary>
		/// An unchanged value is a no-op. Hiding the panel is always allowed, but showing it
		/// requires a full license. If the license check fails, the field stays true, yet
		/// PropertyChanged is still raised, so a bound toggle re-reads true and shows the panel as
		/// hidden again.
		/// </summary>
		public bool MappingPanelHidden
		{
			get { return _mappingPanelHidden; }
			set
			{
				if (object.Equals(_mappingPanelHidden, value))
				{
					return;
				}

				bool allowUpdateMapping = true;

				if (!value)
				{
					allowUpdateMapping = _licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full);
				}

				if (allowUpdateMapping)
				{
					_mappingPanelHidden = value;
				}
				OnPropertyChanged("MappingPanelHidden");
			}
		}

		/// <summary>
		/// There is no backing field; the state lives in the current document editor service, which
		/// both the getter and the setter use.
		/// </summary>
		public bool ShouldShowAllFieldCodes
		{
			get
			{
				return _currentDocumentEditorService.ShowAllFieldCodes;
			}

			set
			{
				if (_currentDocumentEditorService.ShowAllFieldCodes == value)
				{
					return;
				}

				_currentDocumentEditorService.ShowAllFieldCodes = value;
				OnPropertyChanged("ShouldShowAllFieldCodes");
			}
		}

		/// <summary>
		/// Uses the DPM wording of the header only when the open document is a DPM document;
		/// otherwise, including with no document, it uses the standard header.
		/// </summary>
		public string CustomSecondaryTagsHeader
		{
			get
			{
				string header = GalveRia.Properties.Resources.MainWindowCustomSecondaryTagsHeader;

				if (CurrentDocument != null && CurrentDocument.IsDPMDocument)
				{
					header = GalveRia.Properties.Resources.MainWindowCustomSecondaryTagsDPMHeader;
				}

				return header;
			}
		}

		public bool ReportPaneHidden
		{
			get { return _reportPaneHidden; }
			set
			{
				_reportPaneHidden = value;
				OnPropertyChanged("ReportPaneHidden");
			}
		}

		public bool IsNoteColumnInCreationMode
		{
			get { return _isNoteColumnInCreationMode; }
			set
			{
				_isNoteColumnInCreationMode = value;
				OnPropertyChanged("IsNoteColumnInCreationMode");
			}
		}

		/// <summary>
		/// Turning creation mode on requires a full license, while turning it off never checks. For
		/// example, setting true with a failed check stores false. PropertyChanged is always
		/// raised, so the view reflects the stored value.
		/// </summary>
		public bool IsInTagCreationMode
		{
			get
			{
				return _isCreationMode;
			}
			set
			{
				bool allowCreation = true;
				if (value)
				{
					allowCreation = _licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full);
				}

				_isCreationMode = (allowCreation) && value;
				OnPropertyChanged("IsInTagCreationMode");
			}
		}

		public bool ShowHelpBackstage
		{
			get { return _showHelpBackstage; }
			set
			{
				_showHelpBackstage = value;
				OnPropertyChanged("ShowHelpBackstage");
			}
		}
		public bool ShowNewBackstage
		{
			get { return _showNewBackstage; }
			set
			{
				_showNewBackstage = value;
				OnPropertyChanged("ShowNewBackstage");
			}
		}
		public bool ShowRecentBackstage
		{
			get { return _showRecentBackstage; }
			set
			{
				_showRecentBackstage = value;
				OnPropertyChanged("ShowRecentBackstage");
			}
		}
		/// <summary>
		/// Goes through SetValue, so whether a notification is raised is left to that helper.
		/// </summary>
		public PaneType ActivePane
		{
			get { return _activePane; }
			set
			{
				SetValue(ref _activePane, value, "ActivePane");
			}
		}
		/// <summary>
		/// Enabled only for an open non-DPM document whose contextual selected tag has at least one
		/// hypercube.
		/// </summary>
		public bool SecondaryTagsSplitButtonEnabled
		{
			get
			{
				return CurrentDocument != null && !CurrentDocument.IsDPMDocument && ContextualSelectedTagHypercubes != null && ContextualSelectedTagHypercubes.Count > 0;
			}
		}

		/// <summary>
		/// The contextual period and unit flags follow the same pattern: an open non-DPM document
		/// plus at least one valid period or filtered unit respectively.
		/// </summary>
		public bool ContextualPeriodsEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && ContextualSelectedTagValidPeriods.Count > 0; }
		}

		public bool ContextualUnitEnabled
		{
			get { return CurrentDocument != null && !CurrentDocument.IsDPMDocument && FilteredUnits.Count > 0; }
		}

		/// <summary>
		/// Every read runs UpdateAvailableTemplates before returning the collection, so each
		/// binding read costs an update pass. The setter replaces the collection and notifies.
		/// </summary>
		public ObservableCollection<NewDocumentWizardParameter> AvailableTemplates
		{
			get
			{
				UpdateAvailableTemplates();
				return _availableTemplates;
			}
			set
			{
				_availableTemplates = value;
				OnPropertyChanged("AvailableTemplates");
			}
		}
		public bool OptionsEnabled
		{
			get { return _optionsEnabled; }
			set { _optionsEnabled = value; OnPropertyChanged("OptionsEnabled"); }
		}

		public bool IsBackstageOpen
		{
			get { return _isBackstageOpen; }
			set { _isBackstageOpen = value; OnPropertyChanged("IsBackstageOpen"); }
		}

		public bool BoldIsChecked
		{
			get { return _boldIsChecked; }
			set { _boldIsChecked = value; OnPropertyChanged("BoldIsChecked"); }
		}

		public bool ItalicsIsChecked
		{
			get { return _italicsIsChecked; }
			set { _italicsIsChecked = value; OnPropertyChanged("ItalicsIsChecked"); }
		}

		public bool UnderlineIsChecked
		{
			get { return _underlineIsChecked; }
			set { _underlineIsChecked = value; OnPropertyChanged("UnderlineIsChecked"); }
		}

		public bool AlignLeftIsChecked
		{
			get { return _alignLeftIsChecked; }
			set { _alignLeftIsChecked = value; OnPropertyChanged("AlignLeftIsChecked"); }
		}

		public bool AlignCentreIsChecked
		{
			get { return _alignCentreIsChecked; }
			set { _alignCentreIsChecked = value; OnPropertyChanged("AlignCentreIsChecked"); }
		}

		public bool AlignRightIsChecked
		{
			get { return _alignRightIsChecked; }
			set { _alignRightIsChecked = value; OnPropertyChanged("AlignRightIsChecked"); }
		}

		public bool AlignJustifyIsChecked
		{
			get { return _alignJustifyIsChecked; }
			set { _alignJustifyIsChecked = value; OnPropertyChanged("AlignJustifyIsChecked"); }
		}

		public bool BulletedListIsChecked
		{
			get { return _bulletedListIsChecked; }
			set { _bulletedListIsChecked = value; OnPropertyChanged("BulletedListIsChecked"); }
		}

		public bool NumberedListIsChecked
		{
			get { return _numberedListIsChecked; }
			set { _numberedListIsChecked = value; OnPropertyChanged("NumberedListIsChecked"); }
		}

		public bool MultilineListIsChecked
		{
			get { return _multilineListIsChecked; }
			set { _multilineListIsChecked = value; OnPropertyChanged("MultilineListIsChecked"); }
		}

		public bool SpellCheckEnabled
		{
			get { return _spellCheckEnabled; }
			set { _spellCheckEnabled = value; OnPropertyChanged("SpellCheckEnabled"); }
		}

		/// <summary>
		/// Each read returns a new list sorted by FontFamily.Source, so callers cannot change the
		/// stored fonts through it. The setter replaces the store without notifying.
		/// </summary>
		public List<System.Windows.Media.FontFamily> Fonts
		{
			get { return _fonts.OrderBy(s => s.Source).ToList(); }
			set { _fonts = value; }
		}

		/// <summary>
		/// Builds a new array on each read. Sizes run from 3 to 144: half steps from 6 to 13.5,
		/// whole steps from 14 to 20, then steps of 2 up to 40, 4 up to 80 and 8 up to 144.
		/// </summary>
		public double[] FontSizes
		{
			get { return new double[] { 3, 4, 5, 6, 6.5, 7, 7.5, 8, 8.5, 9, 9.5, 10, 10.5, 11, 11.5, 12, 12.5, 13, 13.5, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80, 88, 96, 104, 112, 120, 128, 136, 144 }; }
		}

		/// <summary>
		/// True whenever TagsForEdit holds any item; it is computed, so it refreshes only when its
		/// name is raised.
		/// </summary>
		public bool TagsSelected
		{
			get { return TagsForEdit.Count > 0; }
		}

		#endregion Bindable Properties and Fields

	}
}
