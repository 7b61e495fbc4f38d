/*
 * Tracks nested busy periods with a counter and a stack of saved messages, setting IsBusy and
 * Message through the base SetValue. Each IncreaseBusiness needs a matching DecreaseBusiness.
 * BusyStateToken keeps these calls paired.
 */
using System.Collections.Generic;
using System.Linq;
using Common.ViewModelInfrastructure;


namespace Services.Application.Contracts
{
    public class BusyState : NotifyPropertyChanged
    {
        private bool _isBusy;
        private string _message;

        private readonly object _lock = new object();
        private readonly Stack<string> _busyMessages = new Stack<string>();
        private int _busyCounter;


        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetValue(ref _isBusy, value, nameof(IsBusy)); }
        }

        public string Message
        {
            get { return _message; }
            set { SetValue(ref _message, value, nameof(Message)); }
        }

        public string ChangeMessage(string newMessage)
        {
            // return previous message to assign it in case of finally block execution
            var previousMessage = _message;
            Message = newMessage;
            return previousMessage;
        }

        public void IncreaseBusiness()
        {
            lock (_lock)
            {
                _busyCounter++;
                RefreshIsBusy();

                // Only a nested call saves the message current at that moment, so the outermost
                // period stacks nothing. For example, going from 0 to 1 pushes nothing, and going
                // from 1 to 2 pushes the message shown before.
                if (_busyCounter > 1)
                    _busyMessages.Push(Message);
            }
        }

        public void DecreaseBusiness()
        {
            lock (_lock)
            {
                _busyCounter--;
                RefreshIsBusy();

                // Restores the message saved by the matching nested increase. When the stack is
                // empty, as when the outermost period ends with the counter going from 1 to 0, the
                // message is cleared to null.
                Message = _busyMessages.Any() ? _busyMessages.Pop() : null;
            }
        }


        private void RefreshIsBusy()
        {
            IsBusy = _busyCounter > 0;
        }


        public static string UsePreviousMessage { get; } = "$UsePreviousMessage$";
    }
}
