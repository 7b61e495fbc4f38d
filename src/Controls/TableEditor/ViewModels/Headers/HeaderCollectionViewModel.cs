/*
 * Holds the header view models of a table grid, keeps their overall row and column extent and
 * tracks which headers are selected. AddHeaderRange adds headers under a lock shared with WPF
 * collection synchronization, then recomputes Rows and Columns. SelectHeader marks a header and
 * the headers of the same kind within its span that lie below it or to its right. ClearSelection
 * resets the flags of every selected header. The header base class here enforces positive spans.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Controls.TableEditor.ViewModels.Headers;

using Services.Application.Contracts;
using IContext = Common.IContext;

using EnsureThat;

using Common.Extensions;
using Common.ViewModelInfrastructure;

using System.Windows.Data;

namespace Controls.TableEditor.ViewModels.Headers
{
  internal sealed class HeaderCollectionViewModel : CellCollectionViewModelBase
  {
    #region Private properties

    /// <summary>
    /// Guards changes to _headers and is registered with WPF so bindings read the collection under
    /// it.
    /// </summary>
    private readonly object _headersLock = new object ();

    private readonly ObservableCollection<BasicHeaderViewModelBase> _headers =
        new ObservableCollection<BasicHeaderViewModelBase> ();

    private readonly ICollection<HeaderViewModelBase> _selectedHeaders = new List<HeaderViewModelBase> ();

    #endregion

    #region ctor

    public HeaderCollectionViewModel (IContext context)
    {
      InitializeMembers (context);
    }

    private void InitializeMembers (IContext context)
    {
      Headers = new ReadOnlyObservableCollection<BasicHeaderViewModelBase> (_headers);

      context.BeginInvoke (
          () =>
          {
            BindingOperations.EnableCollectionSynchronization (_headers, _headersLock);
            BindingOperations.EnableCollectionSynchronization (Headers, _headersLock);
          });
    }

    #endregion ctor

    #region Public properties

    public ReadOnlyObservableCollection<BasicHeaderViewModelBase> Headers { get; private set; }

    #endregion

    public void AddHeaderRange (IEnumerable<BasicHeaderViewModelBase> headers)
    {
      lock (_headersLock)
      {
        _headers.AddRange (headers);
      }

      UpdateRowsAndColumns ();
    }

    public void SelectHeader (ColumnHeaderViewModel header)
    {
      // Picks column headers inside the header's column span that start on its row or below; for
      // Column 1 and ColumnSpan 2 that is columns 1 and 2.
      foreach (var ch in Headers.OfType<ColumnHeaderViewModel> ()
          .Where (ch => ch.Column >= header.Column && ch.Column <= header.Column + header.ColumnSpan - 1
                        && ch.Row >= header.Row))
      {
        ch.IsSelected = true;
        _selectedHeaders.Add (ch);
      }

      header.IsSelected = true;
      _selectedHeaders.Add (header);
    }

    public void SelectHeader (RowHeaderViewModel header)
    {
      // The same rule for rows: row headers inside the row span that start at the header's column
      // or further right.
      foreach (var rh in Headers.OfType<RowHeaderViewModel> ()
          .Where (rh => rh.Row >= header.Row && rh.Row <= header.Row + header.RowSpan - 1
                        && rh.Column >= header.Column))
      {
        rh.IsSelected = true;
        _selectedHeaders.Add (rh);
      }

      header.IsSelected = true;
      _selectedHeaders.Add (header);
    }

    public void ClearSelection ()
    {
      foreach (var ch in _selectedHeaders)
      {
        ch.IsSelected = false;
        ch.IsDraggedOver = false;
      }

      _selectedHeaders.Clear ();
    }

    /// <summary>
    /// Empties the selection list without resetting IsSelected or IsDraggedOver on the headers,
    /// which ClearSelection does.
    /// </summary>
    public void Clear ()
    {
      lock (_headersLock)
      {
        _headers.Clear ();
      }

      _selectedHeaders.Clear ();
    }

    #region Private Methods

    /// <summary>
    /// The extent comes only from headers that start on the last row and the last column. Headers
    /// at row 2 with RowSpan 1 and 2 give Rows 4, while a taller header starting on an earlier row
    /// does not count.
    /// </summary>
    private void UpdateRowsAndColumns ()
    {
      if (!Headers.Any ())
      {
        Rows = 0;
        Columns = 0;
      }
      else
      {
        var lastRow = Headers.Max (ch => ch.Row);
        var lastColumn = Headers.Max (ch => ch.Column);

        var rowsOnLastRow = Headers.Where (ch => ch.Row == lastRow);
        var headersOnLastColumn = Headers.Where (ch => ch.Column == lastColumn);

        Rows = rowsOnLastRow.Max (bh => bh.Row + bh.RowSpan);
        Columns = headersOnLastColumn.Max (rh => rh.Column + rh.ColumnSpan);
      }
    }

    #endregion
  }

  internal sealed class ColumnHeaderViewModel : HeaderViewModelBase { }

  internal abstract class BasicHeaderViewModelBase : ViewModel
  {
    public int Row { get; set; }
    public int Column { get; set; }

    /// <summary>
    /// Spans start at 1, and zero or negative values throw ArgumentOutOfRangeException.
    /// </summary>
    public int RowSpan
    {
      get { return _rowSpan; }
      set
      {
        if (value <= 0)
        {
          throw new ArgumentOutOfRangeException (nameof (value), @"RowSpan must be greater than 0");
        }

        _rowSpan = value;
      }
    }

    public int ColumnSpan
    {
      get { return _columnSpan; }
      set
      {
        if (value <= 0)
        {
          throw new ArgumentOutOfRangeException (nameof (value), @"ColSpan must be greater than 0");
        }

        _columnSpan = value;
      }
    }

    private int _rowSpan = 1;
    private int _columnSpan = 1;
  }

  internal sealed class ColumnResizeGripViewModel : BasicHeaderViewModelBase
  {
    public string ToolTip { get; set; }
  }

  internal sealed class RowHeaderViewModel : HeaderViewModelBase { }
}
