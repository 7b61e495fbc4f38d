/*
 * Drives an explorer tree of organisations, reporting types and reporting periods. It loads the
 * enterprise hierarchy through a delegate started with BeginInvoke, wraps each organisation in a
 * node view model, replaces ExplorerPresentation and raises ExplorerTreeChanged. Each command's
 * CanExecute checks the exact runtime type of SelectedNode, so a command applies to one kind of
 * node only. Period commands call the enterprise service and then patch the in-memory tree instead
 * of reloading it. The constructor binds the static LateBindCommand fields to this instance's
 * commands, and SelectedNode changes are forwarded to the dashboard for report content and
 * reporting type nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Input;
using log4net;
using Unity;
using Services;
using Services.Application.Contracts.MessageService;
using Common.ViewModelInfrastructure;
using Enterprise.ServiceData;
using GalveRia.EnterpriseData;
using GalveRia.Properties;
using GalveRia.ReportingPeriodDialog;
using GalveRia.DashboardPanel;
using Kent.Boogaart.HelperTrinity.Extensions;

namespace GalveRia.ExplorerPanel
{
  public class ExplorerPanelViewModel : Common.ViewModelInfrastructure.ViewModel
  {
    private static ILog _log = LogManager.GetLogger(typeof(ExplorerPanelViewModel));

    /// <summary>
    /// Used only to resolve the reporting period dialog window.
    /// </summary>
    private IUnityContainer _container;

    private EnterpriseWindowsService _enterpriseService;

    private IMessageService _messageService;

    /// <summary>
    /// Supplies the window-closing flag, edition visibility, the shared busy indicator and the
    /// maintain-entities command used below.
    /// </summary>
    private ApplicationMenuViewModel _avm;

    /// <summary>
    /// Receives SelectedNode as its SelectedObject when a report content or reporting type node is
    /// selected.
    /// </summary>
    private DashboardPanelViewModel _dashboardVm;

    #region LateBindCommands

    // Created by the main window view so multiple instances can be used with one view model
    public static readonly ViewModelInfrastructure.LateBindCommand OpenPeriod = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand MaintainEntities = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand CloseOrReOpenPeriod = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand DeletePeriod = new ViewModelInfrastructure.LateBindCommand();

    public static readonly ViewModelInfrastructure.LateBindCommand AddDataSource = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand RenameDataSource = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand DeleteDataSource = new ViewModelInfrastructure.LateBindCommand();
    
    public static readonly ViewModelInfrastructure.LateBindCommand DownloadDataSource = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand ReplaceDataSource = new ViewModelInfrastructure.LateBindCommand();

    public static readonly ViewModelInfrastructure.LateBindCommand AddReport = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand MoveToWorkflow = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand OpenReport = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand RevertToWorkflow = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand DeleteReport = new ViewModelInfrastructure.LateBindCommand();
    public static readonly ViewModelInfrastructure.LateBindCommand AuditTrail = new ViewModelInfrastructure.LateBindCommand();

    public static readonly ViewModelInfrastructure.LateBindCommand Refresh = new ViewModelInfrastructure.LateBindCommand();

    #endregion

    #region explorer panel related members

    /// <summary>
    /// True only between the start of BeginLoading's fetch and the point where the new tree is
    /// published; EndLoading reads it to decide whether cleanup is still owed after a failure.
    /// </summary>
    private bool _isLoadingExplorerPanel;
    public bool IsLoadingExplorerPanel
    {
      get => _isLoadingExplorerPanel;
      set
      {
        _isLoadingExplorerPanel = value;
        OnPropertyChanged(nameof(IsLoadingExplorerPanel));
      }
    }

    /// <summary>
    /// RemoveSelectedPeriodFromHierarchy reads SelectedContainer from this control, so it must be
    /// set before a period is deleted.
    /// </summary>
    private Telerik.Windows.Controls.RadTreeView _explorerRadTreeview;
    public Telerik.Windows.Controls.RadTreeView ExplorerRadTreeview
    {
      get => _explorerRadTreeview;
      set
      {
        _explorerRadTreeview = value;
        OnPropertyChanged(nameof(ExplorerRadTreeview));
      }
    }

    /// <summary>
    /// Every CanExecute method tests this value, and OnPropertyChanged forwards it to the
    /// dashboard.
    /// </summary>
    private object _selectedNode;
    public object SelectedNode
    {
      get => _selectedNode;
      set
      {
        _selectedNode = value;
        OnPropertyChanged(nameof(SelectedNode));
      }
    }

    /// <summary>
    /// Replaced with a new list on each load rather than changed in place, so bindings see the
    /// change through the property notification.
    /// </summary>
    private List<object> _explorerPresentation;
    public List<object> ExplorerPresentation
    {
      get => _explorerPresentation;
      set
      {
        _explorerPresentation = value;
        OnPropertyChanged(nameof(ExplorerPresentation));
      }
    }

    private bool _explorerIsPinned;
    public bool ExplorerIsPinned
    {
      get => _explorerIsPinned;
      set
      {
        _explorerIsPinned = value;
        OnPropertyChanged(nameof(ExplorerIsPinned));
      }
    }

    /// <summary>
    /// Raised from BeginLoading after ExplorerPresentation is replaced, which, when started by
    /// UpdateExplorerNodesDisplay, runs on the delegate's BeginInvoke worker thread.
    /// </summary>
    public event EventHandler<EventArgs> ExplorerTreeChanged;

    // Period node
    public ICommand OpenPeriodCommand { get; private set; }
    public ICommand MaintainEntitiesCommand { get; private set; }
    public ICommand CloseOrReOpenPeriodCommand { get; private set; }
    public ICommand DeletePeriodCommand { get; private set; }

    // Data node
    public ICommand AddDataSourceCommand { get; private set; }
    public ICommand RenameDataSourceCommand { get; private set; }
    public ICommand ReplaceDataSourceCommand { get; private set; }
    public ICommand DeleteDataSourceCommand { get; private set; }

    // Data source content node
    public ICommand DownloadDataSourceCommand { get; private set; }

    // Report node
    public ICommand AddReportCommand { get; private set; }

    // Report content node
    public ICommand OpenReportCommand { get; private set; }
    public ICommand DeleteReportCommand { get; private set; }
    public ICommand MoveToWorkflowCommand { get; private set; }
    public ICommand RevertToWorkflowCommand { get; private set; }
    public ICommand AuditTrailCommand { get; private set; }

    /// <summary>
    /// Unlike the other commands this one has a public setter, but the static Refresh command is
    /// bound only once, in the constructor, so a later replacement is not picked up by Refresh.
    /// </summary>
    public ICommand RefreshCommand { get; set; }

    #endregion explorer panel related members

    /// <summary>
    /// Stores the services, starts with an empty tree and no loading flag, then creates every
    /// command and binds it to its static counterpart.
    /// </summary>
    public ExplorerPanelViewModel(IUnityContainer container, EnterpriseWindowsService enterpriseService, IMessageService msgService, ApplicationMenuViewModel avm, DashboardPanelViewModel dasboardVm)
    {
      _container = container;
      _enterpriseService = enterpriseService;
      _avm = avm;
      _messageService = msgService;
      _dashboardVm = dasboardVm;
      
      this.IsLoadingExplorerPanel = false;
      // Gives bindings a non-null, empty list before the first load finishes.
      this.ExplorerPresentation = new List<object>();

      this.OpenPeriodCommand = new DelegateCommand(this.ExecuteOpenPeriodCommand, this.CanExecuteOpenPeriodCommand);
      this.MaintainEntitiesCommand = new DelegateCommand(this.ExecuteMaintainEntitiesCommand, this.CanExecuteMaintainEntitiesCommand);
      this.CloseOrReOpenPeriodCommand = new DelegateCommand(this.ExecuteCloseOrReOpenPeriodCommand, this.CanExecuteCloseOrReOpenPeriodCommand);
      this.DeletePeriodCommand = new DelegateCommand(this.ExecuteDeletePeriodCommand, this.CanExecuteDeletePeriodCommand);

      this.AddDataSourceCommand = new DelegateCommand(this.ExecuteAddDataSourceCommand, this.CanExecuteAddDataSourceCommand);
      this.RenameDataSourceCommand = new DelegateCommand(this.ExecuteRenameDataSourceCommand, this.CanExecuteRenameDataSourceCommand);
      this.ReplaceDataSourceCommand = new DelegateCommand(this.ExecuteReplaceDataSourceCommand, this.CanExecuteReplaceDataSourceCommand);
      this.DeleteDataSourceCommand = new DelegateCommand(this.ExecuteDeleteDataSourceCommand, this.CanExecuteDeleteDataSourceCommand);
      this.DownloadDataSourceCommand = new DelegateCommand(this.ExecuteDownloadDataSourceCommand, this.CanExecuteDownloadDataSourceCommand);

      this.AddReportCommand = new DelegateCommand(this.ExecuteAddReportCommand, this.CanExecuteAddReportCommand);
      this.OpenReportCommand = new DelegateCommand(this.ExecuteOpenReportCommand, this.CanExecuteOpenReportCommand);
      this.DeleteReportCommand = new DelegateCommand(this.ExecuteDeleteReportCommand, this.CanExecuteDeleteReportCommand);
      this.MoveToWorkflowCommand = new DelegateCommand(this.ExecuteMoveToWorkflowCommand, this.CanExecuteMoveToWorkflowCommand);
      this.RevertToWorkflowCommand = new DelegateCommand(this.ExecuteRevertToWorkflowCommand, this.CanExecuteRevertToWorkflowCommand);
      this.AuditTrailCommand = new DelegateCommand(this.ExecuteAuditTrailCommand, this.CanExecuteAuditTrailCommand);

      this.RefreshCommand = new DelegateCommand(this.ExecuteRefreshCommand, this.CanExecuteRefreshCommand);

      // These static fields are shared by all instances, so each new view model overwrites the
      // bindings and the most recently constructed instance receives the commands.
      ExplorerPanelViewModel.OpenPeriod.BoundCommand = this.OpenPeriodCommand;
      ExplorerPanelViewModel.MaintainEntities.BoundCommand = this.MaintainEntitiesCommand;
      ExplorerPanelViewModel.DeletePeriod.BoundCommand = this.DeletePeriodCommand;
      ExplorerPanelViewModel.CloseOrReOpenPeriod.BoundCommand = this.CloseOrReOpenPeriodCommand;

      ExplorerPanelViewModel.AddDataSource.BoundCommand = this.AddDataSourceCommand;
      ExplorerPanelViewModel.RenameDataSource.BoundCommand = this.RenameDataSourceCommand;
      ExplorerPanelViewModel.ReplaceDataSource.BoundCommand = this.ReplaceDataSourceCommand;
      ExplorerPanelViewModel.DownloadDataSource.BoundCommand = this.DownloadDataSourceCommand;
      ExplorerPanelViewModel.DeleteDataSource.BoundCommand = this.DeleteDataSourceCommand;

      ExplorerPanelViewModel.AddReport.BoundCommand = this.AddReportCommand;
      ExplorerPanelViewModel.OpenReport.BoundCommand = this.OpenReportCommand;
      ExplorerPanelViewModel.DeleteReport.BoundCommand = this.DeleteReportCommand;
      ExplorerPanelViewModel.MoveToWorkflow.BoundCommand = this.MoveToWorkflowCommand;
      ExplorerPanelViewModel.RevertToWorkflow.BoundCommand = this.RevertToWorkflowCommand;
      ExplorerPanelViewModel.AuditTrail.BoundCommand = this.AuditTrailCommand;

      ExplorerPanelViewModel.Refresh.BoundCommand = this.RefreshCommand;
    }

    public bool CanExecuteRefreshCommand(object parameter)
    {
      return true;
    }

    /// <summary>
    /// Starts an asynchronous reload and returns before the tree has been rebuilt.
    /// </summary>
    public void ExecuteRefreshCommand(object parameter)
    {
      this.UpdateExplorerNodesDisplay();
    }

    private bool CanExecuteOpenPeriodCommand(object parameter)
    {
      // Disabled while the application window is closing, and enabled only for an exact
      // ReportingTypeDataViewModel, not a subclass.
      return !_avm.IsInWindowClosingProcess &&
             this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (ReportingTypeDataViewModel);
    }

    private void ExecuteOpenPeriodCommand(object parameter)
    {
      ReportingTypeDataViewModel selectedReportingTypeDataViewModel = this.SelectedNode as ReportingTypeDataViewModel;
      // A reporting type whose Children are null or empty is opening its first period; any
      // existing child makes this false.
      bool isFirstperiod = true;
      if (this.SelectedNode != null && this.SelectedNode.GetType() == typeof(ReportingTypeDataViewModel))
      {
        var reportingType = this.SelectedNode as ReportingTypeDataViewModel;
        if (reportingType.Children != null && reportingType.Children.Count > 0)
        {
          isFirstperiod = false;
        }
      }

      // Returns the period name at index 0 and the dialog's derived period name at index 1.
      List<string> periodInformation = this.OpenReportingPeriodDialog(selectedReportingTypeDataViewModel.OrganistaionId,
                                                                      selectedReportingTypeDataViewModel.ReportingType.Id.ToString(), 
                                                                      selectedReportingTypeDataViewModel.ReportingType.FrequencyId.ToString(),
                                                                      isFirstperiod);

      // A cancelled dialog yields two empty strings, so this check makes cancelling a no-op.
      if (!string.IsNullOrEmpty(periodInformation[0]) && !string.IsNullOrEmpty(periodInformation[1]))
      {
        Guid? reportingPeriodId = _enterpriseService.OpenReportingPeriod(selectedReportingTypeDataViewModel.OrganistaionId,
                                                                         selectedReportingTypeDataViewModel.ReportingType.Id.ToString(),
                                                                         periodInformation[0], periodInformation[1]);
        
        // A null id is how the service reports failure; the tree is then left untouched.
        if (!reportingPeriodId.HasValue)
        {
          this._messageService.ShowError(Resources.ExplorerPanelViewModelErrorOccurredOnOpenningPeriodMessage);
          return;
        }

        // Adds the new, open period to the tree locally with empty data source and document lists,
        // so no reload is needed to show it.
        selectedReportingTypeDataViewModel.Children.Add(
          new ReportingPeriodDataViewModel()
          {
            ReOpenPeriod = false,
            ReportingTypeId = selectedReportingTypeDataViewModel.ReportingType.Id.ToString(),
            ReportingPeriod = new Enterprise.ServiceData.ReportingPeriod()
            {
              ReportingPeriodId = reportingPeriodId.Value,
              ReportingPeriodName = periodInformation[0],
              PeriodName = periodInformation[1],
              DataSources = new List<DataSourceInfo>(),
              Documents = new List<DocumentInfo>()
            }
          }
        );
      }
    }

    /// <summary>
    /// Shows the dialog modally over the main window and packs its result into a two-item list: the
    /// entered name and GetReportingPeriodName, or two empty strings when the dialog returns false.
    /// </summary>
    private List<string> OpenReportingPeriodDialog(string organisationId, string reportingTypeId, string frequencyId, bool isFirstperiod)
    {
      _log.Info("Show 'Workflow - Open Reporting Period' Dialog");

      var periodInfo = new List<string>();

      // resolve window
      var reportingPeriodWindow = _container.Resolve<ReportingPeriodDialog.ReportingPeriodDialog>();
      // Makes the main window the owner so the dialog stays in front of it while modal.
      reportingPeriodWindow.Owner = System.Windows.Application.Current.MainWindow;

      // The dialog must be initialised before ShowDialog so it opens for the chosen organisation,
      // reporting type and frequency.
      reportingPeriodWindow.ReportingPeriodViewModel.Initialise(organisationId, reportingTypeId, frequencyId, isFirstperiod);

      bool? dialogResult = reportingPeriodWindow.ShowDialog();
      if (dialogResult.HasValue)
      {
        if (dialogResult.Value)
        {
          periodInfo.Add(reportingPeriodWindow.ReportingPeriodViewModel.ReportingPeriodName);
          periodInfo.Add(reportingPeriodWindow.ReportingPeriodViewModel.GetReportingPeriodName());
        }
        else
        {
          periodInfo.Add(string.Empty);
          periodInfo.Add(string.Empty);
        }
      }

      return periodInfo;
    }

    private bool CanExecuteMaintainEntitiesCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof(ReportingTypeDataViewModel);
    }

    private void ExecuteMaintainEntitiesCommand(object parameter)
    {
      // Passes the selected reporting type node as the parameter of the application menu's
      // command.
      this._avm.ShowMaintainEntitiesDialogCommand.Execute(SelectedNode);
    }

    private bool CanExecuteDeletePeriodCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof(ReportingPeriodDataViewModel);
    }

    private void ExecuteDeletePeriodCommand(object parameter)
    {
      var selectedReportingPeriod = this.SelectedNode as ReportingPeriodDataViewModel;
      if (selectedReportingPeriod != null)
      {
        MessageBoxResult result = this._messageService.ShowWarningQuestion(String.Format(Resources.ExplorerPanelViewModelDeletingPeriodMessage, selectedReportingPeriod.Name));
        // Any answer other than OK, including a closed box, cancels the deletion.
        if (result != MessageBoxResult.OK)
        {
          return;
        }

        // Only a null result is reported as an error here; any other result goes on to remove the
        // node from the tree.
        bool? deleteResult = _enterpriseService.MarkReportingPeriodDeleted(selectedReportingPeriod.ReportingPeriod.ReportingPeriodId.ToString(), true);
        if (!deleteResult.HasValue)
        {
          _messageService.ShowError(Resources.ExplorerPanelViewModelDeletingPeriodErrorMessage);
          return;
        }

        // Removes the node locally instead of reloading the whole hierarchy.
        this.RemoveSelectedPeriodFromHierarchy();
      }
    }

    private void RemoveSelectedPeriodFromHierarchy()
    {
      ReportingPeriodDataViewModel selectedNode = this.SelectedNode as ReportingPeriodDataViewModel;
      if (selectedNode != null)
      {
        // Finds the parent reporting type through the tree control's selected container, since
        // period nodes are reached by their container's ParentItem rather than a reference of
        // their own.
        ReportingTypeDataViewModel itemParent = ((FrameworkElement)ExplorerRadTreeview.SelectedContainer.ParentItem).DataContext as ReportingTypeDataViewModel;
        if (itemParent != null && itemParent.Children.Count > 0)
        {
          itemParent.Children.Remove(selectedNode);
        }
      }
    }

    private bool CanExecuteCloseOrReOpenPeriodCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (ReportingPeriodDataViewModel);
    }

    /// <summary>
    /// The parameter chooses the action: a value that converts to true closes the period, false
    /// re-opens it, and null does nothing.
    /// </summary>
    private void ExecuteCloseOrReOpenPeriodCommand(object parameter)
    {
      if (parameter != null)
      {
        var selectedReportingPeriod = this.SelectedNode as ReportingPeriodDataViewModel;
        if (Convert.ToBoolean(parameter))
        {
          bool? operationResult = this._enterpriseService.ClosePeriod(selectedReportingPeriod.ReportingPeriod.ReportingPeriodId);
          // Null and false are both treated as failure, leaving ReOpenPeriod unchanged.
          if (!operationResult.HasValue || operationResult == false)
          {
            this._messageService.ShowWarning(Resources.ExplorerPanelViewModelClosingPeriodErrorMessage);
            return;
          }

          // Flipping ReOpenPeriod after a successful close or re-open keeps the node's state in
          // step with the service without a reload.
          selectedReportingPeriod.ReOpenPeriod = !selectedReportingPeriod.ReOpenPeriod;
        }
        else
        {
          bool? operationResult = this._enterpriseService.ReOpenPeriod(selectedReportingPeriod.ReportingPeriod.ReportingPeriodId);
          if (!operationResult.HasValue || operationResult == false)
          {
            this._messageService.ShowWarning(Resources.ExplorerPanelViewModelReOpenningPeriodErrorMessage);
            return;
          }

          selectedReportingPeriod.ReOpenPeriod = !selectedReportingPeriod.ReOpenPeriod;
        }
      }
    }

    private bool CanExecuteAddDataSourceCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (DataSourceDataViewModel);
    }

    private void ExecuteAddDataSourceCommand(object parameter)
    {
      if (parameter != null)
      {
        if (parameter.ToString() == "Excel")
        {
        }
      }
    }

    private bool CanExecuteRenameDataSourceCommand(object parameter)
    {
      // Rename, replace, download and delete all enable on the same exact node type,
      // DataSourceContentDataViewModel.
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (DataSourceContentDataViewModel);
    }

    private void ExecuteRenameDataSourceCommand(object parameter)
    {
    }

    private bool CanExecuteReplaceDataSourceCommand(object parameter)
    {
      return this.SelectedNode != null &&
             this.SelectedNode.GetType() == typeof(DataSourceContentDataViewModel);
    }

    private void ExecuteReplaceDataSourceCommand(object parameter)
    {
    }

    private bool CanExecuteDownloadDataSourceCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (DataSourceContentDataViewModel);
    }

    private void ExecuteDownloadDataSourceCommand(object parameter)
    {
    }

    private bool CanExecuteDeleteDataSourceCommand(object parameter)
    {
      return this.SelectedNode != null &&
             this.SelectedNode.GetType() == typeof(DataSourceContentDataViewModel);
    }

    private void ExecuteDeleteDataSourceCommand(object parameter)
    {
    }

    private bool CanExecuteAddReportCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (ReportDataViewModel);
    }

    private void ExecuteAddReportCommand(object parameter)
    {
    }

    private bool CanExecuteOpenReportCommand(object parameter)
    {
      // Open, delete, move, revert and audit trail all enable on the same exact node type,
      // ReportContentDataViewModel.
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (ReportContentDataViewModel);
    }

    private void ExecuteOpenReportCommand(object parameter)
    {
    }

    private bool CanExecuteDeleteReportCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (ReportContentDataViewModel);
    }

    private void ExecuteDeleteReportCommand(object parameter)
    {
    }

    private bool CanExecuteMoveToWorkflowCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (ReportContentDataViewModel);
    }

    private void ExecuteMoveToWorkflowCommand(object parameter)
    {
    }

    private bool CanExecuteRevertToWorkflowCommand(object parameter)
    {
      return this.SelectedNode != null &&
             this.SelectedNode.GetType() == typeof(ReportContentDataViewModel);
    }

    private void ExecuteRevertToWorkflowCommand(object parameter)
    {
    }

    private bool CanExecuteAuditTrailCommand(object parameter)
    {
      return this.SelectedNode != null && 
             this.SelectedNode.GetType() == typeof (ReportContentDataViewModel);
    }

    private void ExecuteAuditTrailCommand(object parameter)
    {
    }

    // we have asynchronous calls ,so multiple calls are executing asynchrously and the busy indicators are not updating appropriately 
    private void BeginLoading()
    {
      // Loads the explorer only when the enterprise edition is not visible; otherwise neither the
      // tree nor the busy indicator is touched.
      if (_avm.IsEnterpriseEdition != Visibility.Visible)
      {
        this.IsLoadingExplorerPanel = true;
        // The shared busy indicator is started with this message and the value 100.
        _avm.StartUILevelBusyIndicator("Loading Explorer Panel...", 100);
        var explorerHierarchy = this._enterpriseService.GetEnterpriseHierarchy();
        // The returned sequence is copied to a list, then each item becomes a top-level
        // organisation node.
        this.ExplorerPresentation = this.GetTreeHierarchy(explorerHierarchy.ToList());
        // Listeners are told only after ExplorerPresentation holds the new tree.
        this.ExplorerTreeChanged.Raise(this, new EventArgs());
        this.IsLoadingExplorerPanel = false;
        // The indicator is shared with the enterprise panels, so it is ended here only when the
        // application menu reports they are not still loading.
        if (_avm.IsBusyLoadingEnterprisePanels == false)
        {
          _avm.EndUILevelBusyIndicator();
        }
      }
    }

    /// <summary>
    /// Parameterless delegate used so BeginLoading can be started with BeginInvoke and finished
    /// with EndInvoke.
    /// </summary>
    private delegate void DataTagsLoader();

    /// <summary>
    /// Wraps each item, cast to Organisation, in a new OrganisationDataViewModel; null or empty
    /// input gives an empty list, and an item that is not an Organisation throws
    /// InvalidCastException.
    /// </summary>
    private List<object> GetTreeHierarchy(List<object> hierarchy)
    {
      var presentation = new List<object>();

      if (hierarchy != null && hierarchy.Count() > 0)
      {
        foreach (var result in hierarchy)
        {
          var root = new OrganisationDataViewModel();
          root.Organisation = ((Organisation)result);
          presentation.Add(root);
        }
      }

      return presentation;
    }

    /// <summary>
    /// Callback of the asynchronous load. EndInvoke rethrows any exception from BeginLoading; that
    /// exception is logged and the loading state and busy indicator end as after a load.
    /// </summary>
    private void EndLoading(IAsyncResult result)
    {
      try
      {
        AsyncResult asyncResult = (AsyncResult)result;
        DataTagsLoader tagsLoader = (DataTagsLoader)asyncResult.AsyncDelegate;

        tagsLoader.EndInvoke(result);
      }
      catch (Exception ex)
      {
        _log.ErrorFormat("Exception thrown during loading Explorer Panel!\n{0}", ex.ToString());
        // A failure after the flag was cleared in BeginLoading needs no cleanup, so the busy
        // indicator is not ended twice.
        if (this.IsLoadingExplorerPanel)
        {
          this.IsLoadingExplorerPanel = false;
          if (_avm.IsBusyLoadingEnterprisePanels == false)
          {
            _avm.EndUILevelBusyIndicator();
          }
        }
      }
    }

    /// <summary>
    /// Runs BeginLoading through the delegate's BeginInvoke so the caller returns at once;
    /// EndLoading is the completion callback and handles any exception.
    /// </summary>
    public void UpdateExplorerNodesDisplay()
    {
      DataTagsLoader tagsLoader = new DataTagsLoader(this.BeginLoading);
      tagsLoader.BeginInvoke(this.EndLoading, null);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      // Only SelectedNode notifications that reach this override are examined; every other
      // property passes straight to the base class.
      if (e.PropertyName == "SelectedNode")
      {
        Type nodeType = null;
        if (this.SelectedNode != null)
        {
          nodeType = this.SelectedNode.GetType();
          // The exact type must match; for other node types, or a null selection, the dashboard
          // keeps its previous selected object.
          if (nodeType == typeof(ReportContentDataViewModel) ||
              nodeType == typeof(ReportingTypeDataViewModel))
          {
            this._dashboardVm.SelectedObject = this.SelectedNode;
          }
        }
      }

      base.OnPropertyChanged(e);
    }

  }
}
