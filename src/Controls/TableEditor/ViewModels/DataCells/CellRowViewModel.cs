/*
 * Holds one table row as a fixed-width array of cells. Every slot starts as the shared
 * EmptyCellViewModel placeholder, and AddCell puts real cells into their own column slots. It
 * rejects a cell whose column is out of range or whose slot is already filled.
 */
using System.Collections.Generic;
using System.Linq;

using Common.ViewModelInfrastructure;

namespace Controls.TableEditor.ViewModels.DataCells
{
  internal sealed class CellRowViewModel : ViewModel
  {
    private readonly int _columns;

    #region ctor

    public CellRowViewModel (int columns)
    {
      _columns = columns;

      InitializeMembers ();
    }

    private void InitializeMembers ()
    {
      // Every slot gets the same placeholder instance, and AddCell compares slots against it by
      // reference to tell an empty slot from a filled one.
      Cells = Enumerable
          .Repeat<CellViewModelBase> (EmptyCellViewModel.Instance, _columns)
          .ToArray ();
    }

    #endregion

    public CellViewModelBase[] Cells { get; private set; }

    public int Row { get; set; }

    public void AddCellRange (IEnumerable<CellViewModelBase> cells)
    {
      foreach (var cell in cells)
      {
        AddCell (cell);
      }
    }

    public void AddCell (CellViewModelBase cell)
    {
      // Parent is set before the checks, so a cell rejected below still points at this row.
      cell.Parent = this;

      // With 4 columns the valid range is 0..3, so column 4 or -1 throws.
      if (cell.Column < 0 || cell.Column > _columns - 1)
      {
        throw new System.InvalidOperationException ($"Cell column is out of range [0..{_columns - 1}]: {cell.Column}");
      }

      if (Cells [cell.Column] != EmptyCellViewModel.Instance)
      {
        throw new System.InvalidOperationException ("There is already Cell present at that column: " + cell.Column);
      }

      Cells [cell.Column] = cell;
    }
  }
}
