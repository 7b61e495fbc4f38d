/*
 * Holds the search and replacement texts for the find-and-replace dialog and asks the dialog to
 * close through RequestClose when the replace command runs. Both texts start empty, and each
 * setter raises PropertyChanged on every assignment, even of an equal value.
 */
namespace Common.FindAndReplaceDialog
{
    using System;
    using System.Windows.Input;

    using Common.ViewModelInfrastructure;

    using Kent.Boogaart.HelperTrinity.Extensions;

    public class FindAndReplaceViewModel : ViewModel
    {
        private string? _textToFind;
        private string? _textToReplace;

        public FindAndReplaceViewModel()
        {
            // No can-execute predicate is given, so the command is always enabled.
            ReplaceCommand = new DelegateCommand(ExecuteReplaceCommand);

            TextToFind     = string.Empty;
            TextToReplace  = string.Empty;
        }

        public event EventHandler<FindAndReplaceEventArgs>? RequestClose;

        public string? TextToFind
        {
            get
            {
                return _textToFind;
            }
            set
            {
                _textToFind = value;
                OnPropertyChanged("TextToFind");
            }
        }

        public string? TextToReplace
        {
            get
            {
                return _textToReplace;
            }
            set
            {
                _textToReplace = value;
                OnPropertyChanged("TextToReplace");
            }
        }

        public ICommand? ReplaceCommand { get; set; }

        public void ExecuteReplaceCommand(object parameter)
        {
            // Always reports IsReplace true; the dialog's handler turns this into DialogResult
            // true and closes the window.
            RequestClose.Raise(this, new FindAndReplaceEventArgs { IsReplace = true });
        }
    }
}
