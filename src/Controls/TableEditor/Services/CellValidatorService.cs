/*
 * Rejects layout cells the column header and data cell converters cannot map by throwing
 * CellValidationException at the first broken rule; nothing is returned when the cell passes.
 */
namespace Controls.TableEditor.Services
{
    using Controls.TableEditor.Infrastructure.Exceptions;
    using Controls.TableEditor.Interfaces;

    using Data.Interfaces;

    internal sealed class CellValidatorService : ICellValidatorService
    {
        public void ValidateHeaderCell(ITableCellData cellData)
        {
            if (cellData.Labels == null)
            {
                throw new CellValidationException("Labes cannot be null");
            }

            // At most two labels are accepted, because the column header converter uses the first
            // as header text and the second as the additional label.
            if (cellData.Labels.Count >= 3)
            {
                throw new CellValidationException("Two or more additional labels are not supported yet.");
            }

            // The converter places a cell at column X minus one, so X 0 would land on column -1.
            // This check runs before the negative check so that X 0 gets its own message.
            if (cellData.X == 0)
            {
                throw new CellValidationException("Variable row table header cells should not have X == 0, because it corresponds to hidden row header");
            }

            if (cellData.X < 0)
            {
                throw new CellValidationException("X cannot be less than 0.");
            }

            if (cellData.Y < 0)
            {
                throw new CellValidationException("Y cannot be less than 0");
            }

            // A span of 0 is allowed because the column header converter treats it as a span of 1.
            if (cellData.RowSpan < 0)
            {
                throw new CellValidationException("RowSpan cannot be less than 0");
            }

            if (cellData.ColSpan < 0)
            {
                throw new CellValidationException("ColSpan cannot be less than 0");
            }
        }

        public void ValidateDataCell(ITableCellData cellData)
        {
            if (cellData.X == 0)
            {
                throw new CellValidationException("Variable row table data cells should not have X == 0, because it corresponds to hidden row header.");
            }

            if (cellData.X < 0)
            {
                throw new CellValidationException("X cannot be less than 0.");
            }
        }
    }
}
