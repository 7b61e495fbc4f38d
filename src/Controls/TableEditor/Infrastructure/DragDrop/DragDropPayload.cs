/*
 * Holds drag-and-drop state: the data cell, header or typed dimension header under the pointer and
 * the dragged item; any of them may be null.
 */
using Controls.TableEditor.ViewModels.DataCells;
using Controls.TableEditor.ViewModels.Headers;
using Data;

namespace Controls.TableEditor.Infrastructure.DragDrop {
    internal sealed class DragDropPayload {
        public DataCellViewModel DataCell { get; set; }
        public HeaderViewModelBase Header { get; set; }
        public TypedDimensionHeaderViewModel TypedDimensionHeader { get; set; }
        public TaxonomyViewDragItem DragItem { get; set; }
    }
}
