/*
 * Async commands that take, through SetBusyIndicator, an object with a settable IsBusy flag. The
 * parameterless and typed forms mirror IAsyncCommand.
 */
using System.Runtime.CompilerServices;

using Common.Interfaces;
using System.Windows;

namespace Common.Commands
{
    public interface IBusyIndicativeCommand : IAsyncCommand
    {
        void SetBusyIndicator(IBusyIndicative busyIndicator);
    }

    public interface IBusyIndicativeCommand<in T> : IAsyncCommand<T>
    {
        void SetBusyIndicator(IBusyIndicative busyIndicator);
    }
}
