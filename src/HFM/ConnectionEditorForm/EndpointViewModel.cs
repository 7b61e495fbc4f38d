/*
 * Holds an endpoint's display name and address, with a command that passes the address to
 * Process.Start. Any exception from starting the process is discarded, so running the command does
 * nothing visible when the start fails.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Common.Commands;

namespace HFM.ConnectionEditorForm
{
    public sealed class EndpointViewModel
    {
        public EndpointViewModel(string name, Uri address)
        {
            Name = name;
            Address = address;

            GoByAddressCommand = new AsyncRelayCommand(DoGoByAddress);
        }

        public string Name { get; }

        public Uri Address { get; }

        public ICommand GoByAddressCommand { get; }

        private void DoGoByAddress()
        {
            try
            {
                Process.Start(Address.ToString());
            }
            catch { }
        }
    }
}
