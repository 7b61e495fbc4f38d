/*
 * Holds the state of the duplicate-row dialog: a count bound to a numeric up-down that starts at
 * 1, and an OK command. When the command runs, it raises RequestClose so the hosting window closes
 * itself.
 */
using System;
using Common.ViewModelInfrastructure;
using System.Windows.Input;
using Kent.Boogaart.HelperTrinity.Extensions;

namespace GalveRia.DuplicateRowBelowDialog
{
    public class DuplicateRowBelowViewModel : ViewModel
    {
        int _numericUpDownValue;
        public int NumericUpDownValue
        {
            get
            {
                return _numericUpDownValue;
            }
            set
            {
                SetValue(ref _numericUpDownValue, value, "NumericUpDownValue");
            }
        }

        public ICommand OkCommand
        {
            get;
            private set;
        }

        public DuplicateRowBelowViewModel()
            : base()
        {
            NumericUpDownValue = 1;
            OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
        }
        public event EventHandler<EventArgs> RequestClose;

        /// <summary>
        /// Returns true for any parameter, so the OK command is never disabled.
        /// </summary>
        public bool CanExecuteOkCommand(object parameter)
        {
            return true;
        }

        private void ExecuteOkCommand(object parameter)
        {
            RequestClose.Raise(this, new EventArgs());
        }
    }
}
