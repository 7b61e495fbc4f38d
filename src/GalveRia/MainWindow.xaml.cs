/*
 * Code-behind of the main ribbon window: it builds the panel view models from a Unity container,
 * exposes each as a dependency property for XAML bindings, and copies view-model state (pinned,
 * hidden, active pane, selected tag) onto the docking panes. The parameterless constructor sets up
 * the rich-text editor's composition catalog, loads the theme, builds the XAML tree and restores
 * the saved window geometry. The container constructor chains to it, then resolves the view models
 * in a fixed order and registers most of them as instances, so later resolutions share those
 * objects. Window_Loaded defers the heavier initialisation to a background dispatcher callback,
 * which also opens a file passed on the command line. Window_Closing cancels the first close,
 * saves the window settings, closes the current document through the close-file service, and shuts
 * the application down only when that succeeds.
 */
using Common;
using Common.Enums;
using Common.Events;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using Data;
using DevExpress.Xpf.Core;
using EnsureThat;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;
using Unity.Injection;
using Prism.Events;
using GalveRia.DataTagsPanel;
using GalveRia.TaxonomySelector;
using GalveRia.CustomSecondaryTags;
using GalveRia.DashboardPanel;
using GalveRia.ExplorerPanel;
using log4net;
using GalveRia.MappingPane;
using GalveRia.Properties;
using Services;
using Services.Contracts.Events;
using Services;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DocumentManagement.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using Tagging.TaxonomyExtension.CurrentlyTagging;

namespace GalveRia
{
    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, ControlPolicy = true)]
    public partial class MainWindow
    {
        /// <summary>
        /// One logger shared by every instance; it records construction, view-model initialisation,
        /// pane changes and shutdown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MainWindow));

        /// <summary>
        /// Assigned only by the container constructor; IsEnterpriseEdition and the deferred part of
        /// Window_Loaded resolve further services from it.
        /// </summary>
        public IUnityContainer Container { get; set; }

        /// <summary>
        /// Each view model is held in a dependency property so the XAML can bind panes to it by
        /// name. They are registered with no metadata, so each defaults to null until the container
        /// constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty TaxonomySelectorViewModelProperty = DependencyProperty.Register(
            "TaxonomySelectorViewModel", 
            typeof(TaxonomySelectorViewModel), 
            typeof(MainWindow));


        public static readonly DependencyProperty TaxonomyViewModelProperty = DependencyProperty.Register(
            "TaxonomyViewModel", 
            typeof(TaxonomyViewModel), 
            typeof(MainWindow));

        /// <summary>
        /// Bindings and styles call SetValue directly and bypass this wrapper, so logic added to
        /// the setter would not run for them.
        /// </summary>
        public TaxonomyViewModel TaxonomyViewModel
        {
            get { return (TaxonomyViewModel)GetValue(TaxonomyViewModelProperty); }
            set { SetValue(TaxonomyViewModelProperty, value); }
        }

        /// <summary>
        /// Resolved in the container constructor but not registered as an instance, so other
        /// resolutions of this type get their own object.
        /// </summary>
        public static readonly DependencyProperty CurrentlyTaggingViewModelProperty = DependencyProperty.Register(
            "CurrentlyTaggingViewModel", 
            typeof(CurrentlyTaggingViewModel), 
            typeof(MainWindow));

        public CurrentlyTaggingViewModel CurrentlyTaggingViewModel
        {
            get { return (CurrentlyTaggingViewModel)GetValue(CurrentlyTaggingViewModelProperty); }
            set { SetValue(CurrentlyTaggingViewModelProperty, value); }
        }


        /// <summary>
        /// Resolved only after the editor view has been registered as IEditorView, and then
        /// registered itself as a shared instance.
        /// </summary>
        public static readonly DependencyProperty EditorViewModelProperty = DependencyProperty.Register(
            "EditorViewModel", 
            typeof(EditorViewModel), 
            typeof(MainWindow));

        public EditorViewModel EditorViewModel
        {
            get { return (EditorViewModel)GetValue(EditorViewModelProperty); }
            set { SetValue(EditorViewModelProperty, value); }
        }

        /// <summary>
        /// The hub of this window: most handlers below read its state or subscribe to its events,
        /// and closing is coordinated through its flags.
        /// </summary>
        public static readonly DependencyProperty ApplicationMenuViewModelProperty = DependencyProperty.Register(
            "ApplicationMenuViewModel",
            typeof(ApplicationMenuViewModel),
            typeof(MainWindow));

        public ApplicationMenuViewModel ApplicationMenuViewModel
        {
            get { return (ApplicationMenuViewModel)GetValue(ApplicationMenuViewModelProperty); }
            set { SetValue(ApplicationMenuViewModelProperty, value); }
        }


        public static readonly DependencyProperty CustomSecondaryTagsViewModelProperty = DependencyProperty.Register(
            "CustomSecondaryTagsViewModel", 
            typeof(CustomSecondaryTagsViewModel), 
            typeof(MainWindow));
        
        public CustomSecondaryTagsViewModel CustomSecondaryTagsViewModel
        {
            get { return (CustomSecondaryTagsViewModel)GetValue(CustomSecondaryTagsViewModelProperty); }
            set { SetValue(CustomSecondaryTagsViewModelProperty, value); }
        }


        /// <summary>
        /// Its pinned event drives the data tags pane. Activating the primary tags pane clears its
        /// SelectedNode.
        /// </summary>
        public static readonly DependencyProperty DataTagsPanelViewModelProperty = DependencyProperty.Register(
            "DataTagsPanelViewModel", 
            typeof(DataTagsPanelViewModel), 
            typeof(MainWindow));

        public DataTagsPanelViewModel DataTagsPanelViewModel
        {
            get { return (DataTagsPanelViewModel)GetValue(DataTagsPanelViewModelProperty); }
            set { SetValue(DataTagsPanelViewModelProperty, value); }
        }


        /// <summary>
        /// When the enterprise connection check in Window_Loaded returns Visible, its explorer node
        /// display is refreshed.
        /// </summary>
        public static readonly DependencyProperty ExplorerPanelViewModelProperty = DependencyProperty.Register(
            "ExplorerPanelViewModel",
            typeof(ExplorerPanelViewModel),
            typeof(MainWindow));

        public ExplorerPanelViewModel ExplorerPanelViewModel
        {
            get { return (ExplorerPanelViewModel)GetValue(ExplorerPanelViewModelProperty); }
            set { SetValue(ExplorerPanelViewModelProperty, value); }
        }

        public static readonly DependencyProperty DashboardPanelViewModelProperty = DependencyProperty.Register(
            "DashboardPanelViewModel",
            typeof(DashboardPanelViewModel),
            typeof(MainWindow));

        public DashboardPanelViewModel DashboardPanelViewModel
        {
            get { return (DashboardPanelViewModel)GetValue(DashboardPanelViewModelProperty); }
            set { SetValue(DashboardPanelViewModelProperty, value); }
        }


        /// <summary>
        /// The matching pane starts hidden after the first render and is then shown or hidden
        /// through ApplicationMenuViewModel.MappingPanelHidden.
        /// </summary>
        public static readonly DependencyProperty MappingPaneViewModelProperty = DependencyProperty.Register(
            "MappingPaneViewModel",
            typeof(MappingPaneViewModel),
            typeof(MainWindow));

        public MappingPaneViewModel MappingPaneViewModel
        {
            get { return (MappingPaneViewModel)GetValue(MappingPaneViewModelProperty); }
            set { SetValue(MappingPaneViewModelProperty, value); }
        }

        public static readonly DependencyProperty TablesDocumentEditorViewModelProperty = DependencyProperty.Register(
            "TablesDocumentEditorViewModel",
            typeof(TablesDocumentEditorViewModel),
            typeof(MainWindow));

        public TablesDocumentEditorViewModel TablesDocumentEditorViewModel
        {
            get { return (TablesDocumentEditorViewModel)GetValue(TablesDocumentEditorViewModelProperty); }
            set { SetValue(TablesDocumentEditorViewModelProperty, value); }
        }

       /// <summary>
       /// Order matters here. The composition catalog is set before InitializeComponent so that
       /// rich text controls created from the XAML compose from it. The theme is loaded before the
       /// controls exist, and the geometry is applied last.
       /// </summary>
       public MainWindow()
        {
            _log.Debug("MainWindow() called.");

            // Limits composition to the listed types: the XAML, DOCX, PDF, HTML and plain-text
            // format providers, the mini toolbars and context menu, the en-US spelling dictionary
            // and the editor dialogs. A format or dialog left out of this list cannot be found
            // through composition.
            Telerik.Windows.Documents.UI.Extensibility.RadCompositionInitializer.Catalog = new System.ComponentModel.Composition.Hosting.TypeCatalog(
                typeof(Telerik.Windows.Documents.FormatProviders.Xaml.XamlFormatProvider),
                typeof(Telerik.Windows.Documents.FormatProviders.OpenXml.Docx.DocxFormatProvider),
                typeof(Telerik.Windows.Documents.FormatProviders.Pdf.PdfFormatProvider),
                typeof(Telerik.Windows.Documents.FormatProviders.Html.HtmlFormatProvider),
                typeof(Telerik.Windows.Documents.FormatProviders.Txt.TxtFormatProvider),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.SelectionMiniToolBar),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.ImageMiniToolBar),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.ContextMenu),
                typeof(Telerik.Windows.Documents.Proofing.RadEn_USDictionary),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.AddNewBibliographicSourceDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.ChangeEditingPermissionsDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.EditCustomDictionaryDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.FindReplaceDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.FloatingBlockPropertiesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.FontPropertiesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.ImageEditorDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.InsertCaptionDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.InsertCrossReferenceWindow),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.InsertDateTimeDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.InsertTableDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.InsertTableOfContentsDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.ManageBibliographicSourcesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.ManageBookmarksDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.ManageStylesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.NotesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.ProtectDocumentDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.RadInsertHyperlinkDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.RadInsertSymbolDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.RadParagraphPropertiesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.SetNumberingValueDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.SpellCheckingDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.StyleFormattingPropertiesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.TableBordersDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.TablePropertiesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.TabStopsPropertiesDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.UnprotectDocumentDialog),
                typeof(Telerik.Windows.Controls.RichTextBoxUI.Dialogs.WatermarkSettingsDialog)
            );

                InitializeApplicationTheme();
			InitializeComponent();

            // Runs after InitializeComponent, when the window's content exists, and names the
            // Office2016 theme for the non-Telerik controls inside it.
            Common.Helpers.ThemeHelper.SetThemeForMsControls(this, "Telerik.Windows.Controls.Office2016Theme");
            AdjustWindowSizeAndLocation();

        }

        /// <summary>
        /// Unity uses this constructor because of the attribute. The this() call comes first so
        /// that named XAML elements such as the editor view exist before anything is registered.
        /// </summary>
        [InjectionConstructor]
        public MainWindow(IUnityContainer container) :
            this()
        {
            Ensure.That(container, "container").IsNotNull();

            _log.Debug("MainWindow(IUnityContainer container) called.");

            Container = container;

            // Must run before any resolve below, so that every type resolved afterwards that
            // depends on IEditorView receives this XAML-created view as a singleton.
            container.RegisterInstance<Interfaces.IEditorView>(MainWindow_ReportPane_editorView, new ContainerControlledLifetimeManager());

            // Start returns an id that Stop needs, so each construction's time is measured
            // separately. The id variable is reused for each block.
            string id = PerformanceHelper.Start("ApplicationMenuViewModel construction");
            ApplicationMenuViewModel = Container.Resolve<ApplicationMenuViewModel>();
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("TaxonomyViewModel construction");
            // Resolved before the panel view models so that any of them depending on
            // TaxonomyViewModel or ITaxonomyViewModel is built after the interface mapping and the
            // instance registration exist.
            TaxonomyViewModel = Container.Resolve<TaxonomyViewModel>();
            Container.RegisterType<Interfaces.ITaxonomyViewModel, TaxonomyViewModel>();
            container.RegisterInstance(TaxonomyViewModel);
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("CurrentlyTaggingViewModel construction");
            CurrentlyTaggingViewModel = Container.Resolve<CurrentlyTaggingViewModel>();
            PerformanceHelper.Stop(id);


            id = PerformanceHelper.Start("EditorViewModel construction");
            // Registering the resolved object makes later resolutions of EditorViewModel return
            // this same instance instead of building a new one. The same pattern repeats for each
            // view model below.
            EditorViewModel = Container.Resolve<EditorViewModel>();
            container.RegisterInstance(EditorViewModel);
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("CustomSecondaryTagsViewModel construction");
            CustomSecondaryTagsViewModel = Container.Resolve<CustomSecondaryTagsViewModel>();
            container.RegisterInstance(CustomSecondaryTagsViewModel);
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("DataTagsPanelViewModel construction");
            DataTagsPanelViewModel = Container.Resolve<DataTagsPanelViewModel>();
            container.RegisterInstance(DataTagsPanelViewModel);
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("ExplorerPanelViewModel construction");
            ExplorerPanelViewModel = Container.Resolve<ExplorerPanelViewModel>();
            container.RegisterInstance(ExplorerPanelViewModel);
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("DashboardPanelViewModel construction");
            DashboardPanelViewModel = Container.Resolve<DashboardPanelViewModel>();
            container.RegisterInstance(DashboardPanelViewModel);
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("MappingPaneViewModel construction");
            MappingPaneViewModel = Container.Resolve<MappingPaneViewModel>();
            container.RegisterInstance(MappingPaneViewModel);
            PerformanceHelper.Stop(id);

            id = PerformanceHelper.Start("TablesDocumentEditorViewModel construction");
            TablesDocumentEditorViewModel = Container.Resolve<TablesDocumentEditorViewModel>();
            container.RegisterInstance(TablesDocumentEditorViewModel);
            PerformanceHelper.Stop(id);

            // Called only after every view model has been resolved and registered.
            ApplicationMenuViewModel.RefreshEditorBinding();

            // Splitting a segment brings the outline panel forward under this name.
            Container.Resolve<Common.Navigation.IPanelManager>().RegisterPanel(MainWindow_DocumentSegmentsOutlinePanel, "OutlinePanel");

            // From here on, pinned events set the matching pane's IsPinned, PropertyChanged
            // toggles pane hidden states, and a change of the contextual tag recomputes whether
            // the value editor is shown.
            ApplicationMenuViewModel.ContextualSelectedTagDataObjectChanged += ApplicationMenuViewModel_ContextualSelectedTagDataObjectChanged;
            ApplicationMenuViewModel.PropertyChanged += ApplicationMenuViewModel_PropertyChanged;
            DataTagsPanelViewModel.DataTagsIsPinnedChanged += DataTagsPanelViewModel_DataTagsIsPinnedChanged;
            TaxonomyViewModel.PrimaryTagsIsPinnedChanged += TaxonomyViewModel_PrimaryTagsIsPinnedChanged;
            TaxonomyViewModel.SecondaryTagsIsPinnedChanged += TaxonomyViewModel_SecondaryTagsIsPinnedChanged;
            ApplicationMenuViewModel.IsDocumentSegmentsOutlinePanelPinnedChanged += ApplicationMenuViewModel_IsDocumentSegmentsOutlinePanelPinnedChanged;

            // The weak event manager keeps only a weak reference to this window as the handler's
            // target. PreviewKeyDown tunnels, so the pane sees a key before the controls inside
            // it.
            WeakEventManager<RadPane, KeyEventArgs>.AddHandler(MainWindow_valueEditorViewPane, nameof(MainWindow_valueEditorViewPane.PreviewKeyDown), ValueEditorViewPaneOnKeyDown);

            // UpdateValueEditorVisibility raises this event; OnFocusChangeRequested receives it
            // and acts only for the value editor target.
            DomainEvents.Register<FocusChangeRequestedEvent>(OnFocusChangeRequested);
        }

        /// <summary>
        /// Static because it needs no window state; it is called before InitializeComponent.
        /// </summary>
        private static void InitializeApplicationTheme()
        {

            ThemeManager.LoadTheme();
            
        }
        /// <summary>
        /// Reads the values that Window_Closing saved. A size outside the accepted range falls back
        /// to the primary screen's dimension, and a position outside its range falls back to 0. For
        /// example, a stored width of -1 or NaN gives SystemParameters.PrimaryScreenWidth.
        /// </summary>
        private void AdjustWindowSizeAndLocation()
        {
            WindowState = GetWindowState();
            Height = GetSizePropertyValue(Settings.Default.RAMainWindowHeight, SystemParameters.PrimaryScreenHeight);
            Width = GetSizePropertyValue(Settings.Default.RAMainWindowWidth, SystemParameters.PrimaryScreenWidth);
            Top = GetLocationPropertyValue(Settings.Default.RAMainWindowTopPosition);
            Left = GetLocationPropertyValue(Settings.Default.RAMainWindowLeftPosition);
        }

        /// <summary>
        /// This is the inverse of the encoding in Window_Closing: 0 gives Normal, 1 gives
        /// Minimized, and any other value (2, or an unexpected 7) gives Maximized.
        /// </summary>
        private static WindowState GetWindowState()
        {
            switch (Settings.Default.RAMainWindowState)
            {
                case 0:
                    return WindowState.Normal;
                case 1:
                    return WindowState.Minimized;
                default:
                    return WindowState.Maximized;
            }
        }

        /// <summary>
        /// Accepts values from 0 to int.MaxValue inclusive. Negative values, NaN and infinity fail
        /// the test and return the default, so 800 stays 800 while -5 becomes the screen height.
        /// </summary>
        private static double GetSizePropertyValue(double configurationPropertyValue, double defaultPropertyValue)
        {
            if (configurationPropertyValue >= 0 && configurationPropertyValue <= int.MaxValue)
            {
                return configurationPropertyValue;
            }

            return defaultPropertyValue;
        }

        /// <summary>
        /// Negative positions are kept, since the window can sit on a screen left of or above the
        /// primary one. NaN fails both comparisons, so a stored NaN yields 0.
        /// </summary>
        private static double GetLocationPropertyValue(double configurationPropertyValue)
        {
            if (configurationPropertyValue >= Int32.MinValue && configurationPropertyValue <= int.MaxValue)
            {
                return configurationPropertyValue;
            }

            return 0;
        }

        /// <summary>
        /// Every focus target other than the value editor is ignored.
        /// </summary>
        private void OnFocusChangeRequested(FocusChangeRequestedEvent @event)
        {
            if (@event.FocusTarget != SetFocusTo.ValueEditor)
            {
                return;
            }

            MainWindow_valueEditorView.FocusOnValueEditorControl();
        }

        /// <summary>
        /// Routes editing shortcuts typed inside the value editor pane to the report editor's
        /// commands. e.Handled is never set, so the key still travels on to the focused control.
        /// </summary>
        private void ValueEditorViewPaneOnKeyDown(object sender, KeyEventArgs e)
        {
            // Passes when Ctrl is the only modifier held (an exact match, so Ctrl+Shift+Z stops
            // here) or when the key is Return with any modifiers. Plain Z returns here. Ctrl+V
            // passes this check but matches no case, so nothing happens.
            if ((ModifierKeys.Control != Keyboard.Modifiers)
                && (e.Key != Key.Return))
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Z:
                    // When no menu view model or no NewEditor exists, the null-conditional chain
                    // skips the command.
                    ApplicationMenuViewModel?.NewEditor?.CommandProvider.Undo.Execute(null);
                    break;

                case Key.Y:
                    ApplicationMenuViewModel?.NewEditor?.CommandProvider.Redo.Execute(null);
                    break;

                case Key.C:
                    ApplicationMenuViewModel?.NewEditor?.CommandProvider.Copy.Execute(null);
                    break;

                case Key.X:
                    ApplicationMenuViewModel?.NewEditor?.CommandProvider.Cut.Execute(null);
                    break;

                case Key.Return:
                    // Return moves keyboard focus to the report editor.
                    ApplicationMenuViewModel?.NewEditor?.Focus();
                    break;

            }
        }


        /// <summary>
        /// Invoke at Send priority runs the update on the UI thread ahead of other queued work, and
        /// the caller waits for it. This lets the event come from a non-UI thread. The three
        /// handlers below work the same way.
        /// </summary>
        private void TaxonomyViewModel_SecondaryTagsIsPinnedChanged(object sender, IsPinnedEventArgs e)
        {
            Dispatcher.Invoke(() => MainWindow_TaxonomyViewSecondaryTagsPane.IsPinned = e.IsPinned, DispatcherPriority.Send);
        }

        private void TaxonomyViewModel_PrimaryTagsIsPinnedChanged(object sender, IsPinnedEventArgs e)
        {
            Dispatcher.Invoke(() => MainWindow_TaxonomyViewPrimaryTagsPane.IsPinned = e.IsPinned, DispatcherPriority.Send);
        }

        private void DataTagsPanelViewModel_DataTagsIsPinnedChanged(object sender, IsPinnedEventArgs e)
        {
            Dispatcher.Invoke(() => MainWindow_DataTagsPane.IsPinned = e.IsPinned, DispatcherPriority.Send);
        }

        private void ApplicationMenuViewModel_IsDocumentSegmentsOutlinePanelPinnedChanged(object sender, IsPinnedEventArgs e)
        {
            Dispatcher.Invoke(() => MainWindow_DocumentSegmentsOutlinePanel.IsPinned = e.IsPinned, DispatcherPriority.Send);
        }

        /// <summary>
        /// Matches property names as literal strings and sets the panes directly without the
        /// dispatcher, so it relies on PropertyChanged being raised on the UI thread. Properties
        /// not listed are ignored.
        /// </summary>
        private void ApplicationMenuViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MappingPanelHidden":
                    MainWindow_MappingPane.IsHidden = ApplicationMenuViewModel.MappingPanelHidden;
                    break;

                case "DataTagsPaneHidden":
                    MainWindow_DataTagsPane.IsHidden = ApplicationMenuViewModel.DataTagsPaneHidden;
                    break;

                case "ReportPaneHidden":
                    // The report pane and the table editor pane always take opposite hidden
                    // states, so exactly one of the two is visible.
                    MainWindow_ReportPane.IsHidden = ApplicationMenuViewModel.ReportPaneHidden;
                    MainWindow_TableEditorPane.IsHidden = !ApplicationMenuViewModel.ReportPaneHidden; 
                    break;

                default:
                    break;
            }
        }

        void ApplicationMenuViewModel_ContextualSelectedTagDataObjectChanged(object sender, EventArgs e)
        {
            UpdateValueEditorVisibility();
        }

        /// <summary>
        /// The value editor is hidden when no contextual tag object is selected, or when the active
        /// pane is Tags or CustomSecondaryTags. Focus is requested only when the pane is shown, not
        /// yet loaded, and the selected object's adaptor is the manual adaptor. For example, a
        /// manual-adaptor tag selected while the report pane is active shows the pane and raises
        /// the focus event; once the pane has loaded, later selections show it without the focus
        /// request.
        /// </summary>
        private void UpdateValueEditorVisibility()
        {
            Dispatcher.Invoke(() =>
            {
                MainWindow_valueEditorViewPane.IsHidden = ApplicationMenuViewModel.ContextualSelectedTagDataObject == null ||
                                                          ApplicationMenuViewModel.ActivePane == PaneType.Tags ||
                                                          ApplicationMenuViewModel.ActivePane == PaneType.CustomSecondaryTags;

                if (MainWindow_valueEditorViewPane.IsHidden || MainWindow_valueEditorViewPane.IsLoaded ||
                    ApplicationMenuViewModel.ContextualSelectedTagDataObject?.AdaptorType !=
                    ManualDataAdaptor.ManualDataAdaptorTypeFullName)
                {
                    return;
                }

                Common.Events.DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.ValueEditor));

            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Loaded can fire more than once, for instance when the window is re-parented; detaching
        /// first makes this body run only once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= Window_Loaded;

            // Moves the Image returned by FindChildByType, if any, 4 pixels from the left, keeping
            // its other margins.
            Image backArrow = MainWindow_RadRibbonWindow.FindChildByType<Image>();
            if (backArrow != null)
            {
                backArrow.Margin = new Thickness(4.0, backArrow.Margin.Top, backArrow.Margin.Right, backArrow.Margin.Bottom);
            }

            // Queued at Background priority, so this block runs after Loaded returns and after
            // pending layout and input work. The enterprise check below therefore runs before it.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    _log.Debug("Starting ViewModel Initialisation...");

                    // Subscribed before Initialise so that the event reaches this window even when
                    // it is raised during Initialise.
                    ApplicationMenuViewModel.UnSelectAllFloatingPanes += ApplicationMenuViewModel_UnSelectAllFloatingPanes;
                    ApplicationMenuViewModel.Initialise();

                    // Skips the rest when closing began before this callback ran or during
                    // Initialise.
                    if (!ApplicationMenuViewModel.IsWindowClosing)
                    {
                        TaxonomyViewModel.InitialiseCommands();
                        EditorViewModel.Initialise();

                        // The data adaptor pane shows the singleton that Initialise resolved.
                        MainWindow_DataAdaptorView.DataContext = Container.Resolve<GalveRia.DataAdaptorConfiguration.DataAdaptorViewModel>();

                        // Runs last, once the taxonomy commands and the editor have been
                        // initialised, so that a file named on the command line opens into a ready
                        // editor.
                        OpenFileParameter();
                    }

                    _log.Debug("Ending ViewModel Initialisation...");
                }), DispatcherPriority.Background);

            // Runs synchronously in Loaded, on the UI thread, including the connection attempt
            // inside IsEnterpriseEdition.
            ApplicationMenuViewModel.IsEnterpriseEdition = IsEnterpriseEdition();

            if (ApplicationMenuViewModel.IsEnterpriseEdition == Visibility.Visible)
            {
                ExplorerPanelViewModel.UpdateExplorerNodesDisplay();
            }

        }

        /// <summary>
        /// Deselects only panes that are unpinned and currently selected; pinned panes keep their
        /// selection. Panes other than these five are left as they are.
        /// </summary>
        void ApplicationMenuViewModel_UnSelectAllFloatingPanes(object sender, EventArgs e)
        {
            if (!MainWindow_DataTagsPane.IsPinned && MainWindow_DataTagsPane.IsSelected)
            {
                MainWindow_DataTagsPane.IsSelected = false;
            }

            if (!MainWindow_TaxonomyViewPrimaryTagsPane.IsPinned && MainWindow_TaxonomyViewPrimaryTagsPane.IsSelected)
            {
                MainWindow_TaxonomyViewPrimaryTagsPane.IsSelected = false;
            }

            if (!MainWindow_TaxonomyViewSecondaryTagsPane.IsPinned && MainWindow_TaxonomyViewSecondaryTagsPane.IsSelected)
            {
                MainWindow_TaxonomyViewSecondaryTagsPane.IsSelected = false;
            }

            if (!MainWindow_ExplorerPane.IsPinned && MainWindow_ExplorerPane.IsSelected)
            {
                MainWindow_ExplorerPane.IsSelected = false;
            }

            if (!MainWindow_DocumentSegmentsOutlinePanel.IsPinned && MainWindow_DocumentSegmentsOutlinePanel.IsSelected)
            {
                MainWindow_DocumentSegmentsOutlinePanel.IsSelected = false;
            }
        }

        /// <summary>
        /// Returns a Visibility so the result can feed bindings directly. The result is Visible
        /// only when the settings flag enterprise edition and the connection state is Opened or
        /// Created; every other case gives Collapsed. The service is resolved even when the flag is
        /// off.
        /// </summary>
        private Visibility IsEnterpriseEdition()
        {
            Visibility result = Visibility.Collapsed;
            
            EnterpriseWindowsService enterpriseWindowsService = Container.Resolve<EnterpriseWindowsService>();
            if ( MainAppSettings.Current.IsEnterpriseEdition)
            {                                
                var communicationState = enterpriseWindowsService.EstablishEnterpriseConnection();
                
                if (communicationState == System.ServiceModel.CommunicationState.Opened ||
                    communicationState == System.ServiceModel.CommunicationState.Created
                    )
                {
                    result = Visibility.Visible;
                }
            }

            return result;
        }

        /// <summary>
        /// When Shutdown later closes this window, Closing is raised again with the flags already
        /// set, and this early return lets that close go ahead without cancelling it.
        /// </summary>
        private async void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ApplicationMenuViewModel.IsInWindowClosingProcess || ApplicationMenuViewModel.IsWindowClosing)
            {
                return;
            }

            // Set before any await: an async void handler hands control back to WPF at its first
            // await, so the cancel decision has to be made synchronously. The real close happens
            // later through Shutdown.
            e.Cancel = true;

            // While work is in progress, the close is refused and no flags are changed.
            if (ApplicationMenuViewModel.IsWorking)
            {
                return;
            }

            ApplicationMenuViewModel.IsInWindowClosingProcess = true;
            ApplicationMenuViewModel.IsWindowClosing = true;

            // Encodes the state as GetWindowState reads it back: 0 for Normal, 1 for Minimized, 2
            // for Maximized and for anything else.
            int windowState = 2;
            switch (WindowState)
            {
                case WindowState.Maximized:
                    windowState = 2;
                    break;
                case WindowState.Minimized:
                    windowState = 1;
                    break;
                case WindowState.Normal:
                    windowState = 0;
                    break;
                default:
                    break;
            }

            Settings.Default.RAMainWindowState = windowState;
            Settings.Default.RAMainWindowHeight = Height;
            Settings.Default.RAMainWindowWidth = Width;
            Settings.Default.RAMainWindowTopPosition = Top;
            Settings.Default.RAMainWindowLeftPosition = Left;

            Settings.Default.ViewGridlines = ApplicationMenuViewModel.ShouldShowGridLines;
            Settings.Default.ViewFormattingSymbols = ApplicationMenuViewModel.ShouldShowFormattingSymbols;
            // Saved before the document is closed, so the geometry and view options persist even
            // if the close is cancelled below.
            Settings.Default.Save();

            ApplicationMenuViewModel.IsBackstageOpen = false;

            if (EditorViewModel.View?.Editor != null && EditorViewModel.View.Editor.FindReplaceDialog.IsOpen)
            {
                EditorViewModel.View.Editor.FindReplaceDialog.Close();
            }

            // With no current document, result stays true and the application goes straight on to
            // shut down.
            bool result = true;
            if (ApplicationMenuViewModel.CurrentDocument != null)
            {
                ICloseFileService closeFileService = ServiceLocator.Current.GetInstance<ICloseFileService>();
                // Success alone is not enough; the current document must also be gone afterwards.
                result = await closeFileService.CloseFileAsync() == CloseFileResult.Success
                    && ApplicationMenuViewModel.CurrentDocument == null;
            }

            // When the report stays open (the close prompt was cancelled, or its Save abandoned),
            // both closing flags are cleared and the handler returns, so the window and its
            // document stay open because Cancel is still true.
            if (!result) 
            {
                ApplicationMenuViewModel.IsWindowClosing = false;
                ApplicationMenuViewModel.IsInWindowClosingProcess = false;
                return;
            }
           
            // The closing event is raised on the UI thread and finishes before Shutdown starts.
            Dispatcher.Invoke(new Action(() => Common.Events.DomainEvents.Raise(new Services.Contracts.Events.ApplicationClosingEvent())));

            _log.Info("GalveRia Application shutting down...");

            // Shutdown closes the windows, which re-enters this handler and stops at the first
            // guard.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// args[0] is the executable path, so args[1] is the first user argument; any further
        /// arguments are ignored. For example, a ".taxp" argument is registered through
        /// RegisterTaxFile, while "report.docx" goes to OpenFileCommand.
        /// </summary>
        private void OpenFileParameter()
        {
            var args = Environment.GetCommandLineArgs();
            if(args.Length <= 1) return;

            var theFile = args[1];
            if (FileHelper.HasExtension(theFile, ".taxp"))
            {
                ApplicationMenuViewModel.RegisterTaxFile(theFile);
                return;
            }

            ApplicationMenuViewModel.OpenFileCommand.Execute(theFile);
        }

        /// <summary>
        /// Cancels pending grid edits before switching panes.
        /// </summary>
        private void radDocking_ActivePaneChanged(object sender, ActivePangeChangedEventArgs e)
        {
            ApplicationMenuViewModel.RaiseCancelGridEdits();

            // Built before ActivePane is reassigned, so the log reads "Changed X pane to Y pane".
            // Panes not matched below, including a null NewPane, leave ActivePane unchanged, and
            // both names in the log are then the same.
            string message = string.Format("Changed {0} pane to ", ApplicationMenuViewModel.ActivePane);

		   if (e.NewPane == MainWindow_valueEditorViewPane)
		   {
			   ApplicationMenuViewModel.ActivePane = PaneType.ValueEditor;
		   }
		   else if (e.NewPane == MainWindow_MessagesPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.MessagesPane;
            }
            else if (e.NewPane == MainWindow_TagsPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.Tags; 
            }
            else if (e.NewPane == MainWindow_ReportPane || e.NewPane == MainWindow_TableEditorPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.Report;
            }
            else if (e.NewPane == MainWindow_ValidationPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.Validation;
            }
            else if (e.NewPane == MainWindow_CustomValidationPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.CustomValidation;
            }
            else if (e.NewPane == MainWindow_TaxonomyViewPrimaryTagsPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.PrimaryTagsTaxonomy;
                // Activating either tag panel clears the other one's selected node, so at most one
                // of the two keeps a selection.
                DataTagsPanelViewModel.SelectedNode = null;
            }
            else if (e.NewPane == MainWindow_TaxonomyViewSecondaryTagsPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.SecondaryTagsTaxonomy;
            }
            else if (e.NewPane == MainWindow_CustomSecondaryTagsPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.CustomSecondaryTags;
            }
            else if (e.NewPane == MainWindow_DataTagsPane)
            {
                TaxonomyViewModel.SelectedNode = null;
                ApplicationMenuViewModel.ActivePane = PaneType.DataTags;
            }
            else if (e.NewPane == MainWindow_MappingPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.Mapping;
            }
            else if (e.NewPane == MainWindow_DocumentSegmentsOutlinePanel)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.DocumentSegmentsOutline;
            }
            else if (e.NewPane == MainWindow_AutoTagPane)
            {
                ApplicationMenuViewModel.ActivePane = PaneType.AutoTag;
            }

            _log.Info(message + string.Format("{0} pane", ApplicationMenuViewModel.ActivePane));

            // Runs after every pane change, because value editor visibility depends on ActivePane.
            UpdateValueEditorVisibility();
        }

        private void MainWindow_RadRibbonWindow_ContentRendered(object sender, EventArgs e)
        {
            // Hides the mapping pane once the window content has rendered, whatever the XAML set.
            // It is shown again only through MappingPanelHidden changes.
            MainWindow_MappingPane.IsHidden = true;
        }
    }
}
