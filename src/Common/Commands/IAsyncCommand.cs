/*
 * Commands whose work can be awaited, with or without a typed parameter, alongside the synchronous
 * ICommand members.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Common.Commands
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
    }

    public interface IAsyncCommand<in T> : ICommand
    {
        Task ExecuteAsync(T param);
    }

}
