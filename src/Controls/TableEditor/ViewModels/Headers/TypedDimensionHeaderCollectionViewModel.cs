/*
 * Holds the rows of typed dimension header cells and the selected ones among them. Rows are added
 * under a lock registered with WPF collection synchronization, after which Columns becomes the
 * widest row and HasCells is raised. SelectCell sets IsSelected and records the header, and
 * ClearSelection resets both flags and empties the list. No selection event is raised here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Controls.TableEditor.ViewModels.DataCells;

using Services.Application.Contracts;
using IContext = Common.IContext;

using Common.Extensions;
using Common.ViewModelInfrastructure;

using System.Windows.Data;

namespace Controls.TableEditor.ViewModels.Headers
{
  internal sealed class TypedDimensionHeaderCollectionViewModel : CellCollectionViewModelBase
  {
    #region Private properties

    private readonly object _dataCellRowsLock = new object ();

    private readonly ObservableCollection<CellRowViewModel> _typedDimensionCellRows =
        new ObservableCollection<CellRowViewModel> ();

    private readonly IList<TypedDimensionHeaderViewModel> _selectedTypedDimensionCells =
        new List<TypedDimensionHeaderViewModel> ();

    #endregion

    #region ctor

    public TypedDimensionHeaderCollectionViewModel (IContext context)
    {
      InitializeMembers (context);
    }

    private void InitializeMembers (IContext context)
    {
      TypedDimensionCellRows = new ReadOnlyObservableCollection<CellRowViewModel> (_typedDimensionCellRows);

      // Synchronization for the inner collection and its read-only wrapper is passed to
      // context.BeginInvoke rather than run inline.
      context.BeginInvoke (
          () =>
          {
            BindingOperations.EnableCollectionSynchronization (_typedDimensionCellRows, _dataCellRowsLock);
            BindingOperations.EnableCollectionSynchronization (TypedDimensionCellRows, _dataCellRowsLock);
          });
    }

    #endregion ctor

    #region Public properties

    public ReadOnlyObservableCollection<CellRowViewModel> TypedDimensionCellRows { get; private set; }

    /// <summary>
    /// True as soon as any row exists, whatever its cells hold.
    /// </summary>
    public bool HasCells => TypedDimensionCellRows.Any();

    #endregion

    public void AddCellRowRange (IEnumerable<CellRowViewModel> dataCellRows)
    {
      lock (_dataCellRowsLock)
      {
        _typedDimensionCellRows.AddRange (dataCellRows);
      }

      UpdateColumnCount ();

      OnPropertyChanged (nameof (HasCells));
    }

    public void SelectCell (TypedDimensionHeaderViewModel typedDimensionHeader)
    {
      // Adds to the current selection, and earlier entries stay until ClearSelection.
      typedDimensionHeader.IsSelected = true;
      _selectedTypedDimensionCells.Add (typedDimensionHeader);
    }

    public void ClearSelection ()
    {
      foreach(var typedDimensionHeader in _selectedTypedDimensionCells)
      {
        typedDimensionHeader.IsSelected = false;
        typedDimensionHeader.IsDraggedOver = false;
      }

      _selectedTypedDimensionCells.Clear ();
    }

    public void Clear ()
    {
      lock (_dataCellRowsLock)
      {
        _typedDimensionCellRows.Clear ();
      }

      _selectedTypedDimensionCells.Clear ();

      // Raised so bindings on HasCells see that the rows are gone.
      OnPropertyChanged (nameof (HasCells));
    }

    #region Private methods

    private void UpdateColumnCount ()
    {
      // Rows with 2 and 4 cells give 4 columns, and no rows give 0.
      Columns = _typedDimensionCellRows.Count == 0 ? 0 : _typedDimensionCellRows.Max (cr => cr.Cells.Length);
    }

    #endregion Private methods
  }
}
