/*
 * Maps a table cell operation to the DevExpress rich-edit command type that inserts or deletes
 * cells for it. Both switches handle the same four values. The shift operations insert with the
 * matching shift direction, while rows are inserted above and columns to the left.
 */
using System;
using DevExpress.XtraRichEdit.Commands;
using Common.Enums;

namespace Common.Helpers
{
   public static class TableCellOperationHelper
   {
      public static EditTableCommandType GetInsertionCommandType(TableCellOperation cellOperation)
      {
         switch (cellOperation)
         {
            case TableCellOperation.ShiftToTheHorizontally:
               return EditTableCommandType.InsertCellsShiftHorizontally;
            case TableCellOperation.ShiftToTheVertically:
               return EditTableCommandType.InsertCellsShiftVertically;
            case TableCellOperation.RowOperation:
               return EditTableCommandType.InsertRowAbove;
            case TableCellOperation.ColumnOperation:
               return EditTableCommandType.InsertColumnToLeft;
            default:
               // Any value outside the four handled ones throws, so a new TableCellOperation
               // member must be added to both switches.
               throw new ArgumentOutOfRangeException($"Unknown cell operation: {cellOperation}");
         }
      }


      public static EditTableCommandType GetDeletionCommandType(TableCellOperation cellOperation)
      {
         switch (cellOperation)
         {
            case TableCellOperation.ShiftToTheHorizontally:
            case TableCellOperation.ShiftToTheVertically:
               // Both shift directions map to DeleteCells, so the returned command type does not
               // carry the direction.
               return EditTableCommandType.DeleteCells;
            case TableCellOperation.RowOperation:
               return EditTableCommandType.DeleteRows;
            case TableCellOperation.ColumnOperation:
               return EditTableCommandType.DeleteColumns;
            default:
               throw new ArgumentOutOfRangeException($"Unknown cell operation: {cellOperation}");
         }
      }
   }
}
