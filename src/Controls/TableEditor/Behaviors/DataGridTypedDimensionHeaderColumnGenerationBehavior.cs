/*
 * Gives the column generation base read-only typed dimension header columns of star width 1, so
 * they share the free width equally, each at least 30 wide.
 */
using System.Windows.Controls;
using Controls.TableEditor.TableEditorControls;

namespace Controls.TableEditor.Behaviors {
    /// <summary>
    /// Create the actual column for typed dimensions.
    /// </summary>
    internal sealed class DataGridTypedDimensionHeaderColumnGenerationBehavior : DataGridColumnGenerationBehaviorBase
    {
        protected override DataGridBoundColumn CreateColumn() {
            return new TypedDimensionHeaderColumn {
                IsReadOnly = true,
                MinWidth = 30,
                Width = new DataGridLength(1, DataGridLengthUnitType.Star)
            };
        }
    }
}
