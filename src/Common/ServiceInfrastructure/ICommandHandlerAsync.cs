/*
 * Asynchronous counterpart of ICommandHandler, returning a Task to await.
 */
using System.Threading.Tasks;

namespace Common.ServiceInfrastructure
{
    public interface ICommandHandlerAsync<in TCommand> where TCommand : ICommand
    {
        Task ExecuteAsync(TCommand command);
    }

}
