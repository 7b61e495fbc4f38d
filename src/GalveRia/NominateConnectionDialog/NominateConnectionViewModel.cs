/*
 * View model for choosing one connection from SourceConnections. OK and Cancel do no work of their
 * own: they raise RequestClose with Value true or false, and the hosting dialog turns that into
 * its DialogResult and closes. SelectExcelConnection preselects an entry by its unique id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Kent.Boogaart.HelperTrinity.Extensions;

using Unity;

using Common.ViewModelInfrastructure;
using Data;
using DataAdaptors.Common.Contracts;

namespace GalveRia.NominateConnectionDialog
{
  public class NominateConnectionViewModel : ViewModel
  {
    #region Fields

    private IUnityContainer _container;
    private ApplicationMenuViewModel _avm;
    private ObservableCollection<IGenericDataConnection> _sourceConnections;
    private IGenericDataConnection _selectedExcelConnection;

    #endregion

    #region Public Events

    public event EventHandler<RequestCloseEventArgs> RequestClose;

    #endregion

    #region Public Properties

    public ObservableCollection<IGenericDataConnection> SourceConnections
    {
      get => _sourceConnections;
      set
      {
        _sourceConnections = value;
        OnPropertyChanged("SourceConnections");
      }
    }

    public IGenericDataConnection SelectedExcelConnection
    {
      get => _selectedExcelConnection;
      set
      {
        _selectedExcelConnection = value;
        OnPropertyChanged("SelectedExcelConnection");
      }
    }

    public ICommand OkCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }

    #endregion

    #region Constructors and Destructors

    public NominateConnectionViewModel(IUnityContainer container, ApplicationMenuViewModel avm)
    {
      _container = container;
      _avm = avm;
      // Starts empty. SelectExcelConnection can only find connections added to this list before it
      // is called.
      SourceConnections = new ObservableCollection<IGenericDataConnection>();
      OkCommand = new DelegateCommand(ExecuteOkCommand);
      CancelCommand = new DelegateCommand(ExecuteCancelCommand);
    }

    #endregion

    #region Private Methods

    private void ExecuteOkCommand(object parameter)
    {
      RequestClose.Raise(this, new RequestCloseEventArgs { Value = true });
    }

    private void ExecuteCancelCommand(object parameter)
    {
      RequestClose.Raise(this, new RequestCloseEventArgs { Value = false });
    }

    #endregion

    #region Internal Methods

    internal void SelectExcelConnection(string excelConnectionId)
    {
      // A non-empty id selects the first connection whose UniqueId matches exactly, or null when
      // none does. A null or empty id clears the selection.
      if (!string.IsNullOrEmpty(excelConnectionId))
      {
        SelectedExcelConnection = SourceConnections
          .Where(conn => conn.UniqueId == excelConnectionId)
          .FirstOrDefault();
        return;
      }

      SelectedExcelConnection = null;
    }

    #endregion
  }
}
