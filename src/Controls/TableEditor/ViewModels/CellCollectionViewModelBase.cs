/*
 * Abstract base view model holding the row and column counts of a cell collection. Only derived
 * classes may set them, and each setter raises a change notification only when the value actually
 * differs.
 */
using Common.ViewModelInfrastructure;

namespace Controls.TableEditor.ViewModels
{
    internal abstract class CellCollectionViewModelBase : ViewModel
    {
        private int _rows;
        private int _columns;

        public int Rows
        {
            get { return _rows; }
            protected set
            {
                if (value == _rows) return;
                _rows = value;
                OnPropertyChanged(nameof(Rows));
            }
        }

        public int Columns
        {
            get { return _columns; }
            protected set
            {
                if (value == _columns) return;
                _columns = value;
                OnPropertyChanged(nameof(Columns));
            }
        }
    }
}
