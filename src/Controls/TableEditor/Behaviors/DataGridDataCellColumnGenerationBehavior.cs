/*
 * Gives the column generation base read-only data cell columns with a minimum width of zero, so a
 * synchronized width can shrink them fully.
 */
using System.Windows.Controls;
using Controls.TableEditor.TableEditorControls;

namespace Controls.TableEditor.Behaviors {
    /// <summary>
    /// Create the actual column for data cells.
    /// </summary>
    internal sealed class DataGridDataCellColumnGenerationBehavior : DataGridColumnGenerationBehaviorBase
    {
        protected override DataGridBoundColumn CreateColumn() {
            return new DataCellColumn {
                IsReadOnly = true,
                MinWidth = 0
            };
        }
    }
}
