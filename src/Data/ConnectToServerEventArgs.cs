using System;

namespace Data
{
    /// <summary>
    /// Asks the connections dialog to show a busy message counting down from TimeLimit seconds
    /// while a connection is made, to end it, or only to take the focus.
    /// </summary>
    public class ConnectToServerEventArgs : EventArgs
    {
        public string BusyMessage { get; set; }

        public int TimeLimit { get; set; }

        public bool StopConnecting { get; set; }

        public bool OnlyFocusToDialog { get; set; }
    }
}
