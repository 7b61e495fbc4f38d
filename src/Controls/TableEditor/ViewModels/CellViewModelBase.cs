/*
 * Abstract base for a cell view model: its column index is fixed at construction, while the owning
 * row can be reassigned.
 */
using Common.ViewModelInfrastructure;
using Controls.TableEditor.ViewModels.DataCells;

namespace Controls.TableEditor.ViewModels
{
    internal abstract class CellViewModelBase : ViewModel
    {
        protected CellViewModelBase(int column)
        {
            Column = column;
        }
        public CellRowViewModel Parent { get; set; }

        public int Column { get; }
    }
}
