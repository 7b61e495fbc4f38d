/*
 * Adds a settable busy indicator to the generic and the parameterless async relay commands, for
 * subclasses to use while they work. SetBusyIndicator rejects null, but the field stays null until
 * the method is first called.
 */
using System;
using Common.Interfaces;

namespace Common.Commands
{
    public class BusyIndicativeCommand<T> : AsyncRelayCommand<T>, IBusyIndicativeCommand<T>
    {
        /// <summary>
        /// Null until SetBusyIndicator runs; a subclass reading it earlier must expect null.
        /// </summary>
        protected IBusyIndicative _busyIndicator;

        public void SetBusyIndicator(IBusyIndicative busyIndicator)
        {
            if (busyIndicator == null)
            {
                throw new ArgumentNullException("busyIndicator");
            }
            _busyIndicator = busyIndicator;
        }
    }

    public class BusyIndicativeCommand : AsyncRelayCommand, IBusyIndicativeCommand
    {
        protected IBusyIndicative BusyIndicator;

        public void SetBusyIndicator(IBusyIndicative busyIndicator)
        {
            if (busyIndicator == null)
            {
                throw new ArgumentNullException("busyIndicator");
            }
            BusyIndicator = busyIndicator;
        }
    }
}
