/*
 * Executes one command type synchronously. It is contravariant, so a handler of a base command
 * accepts derived ones.
 */
namespace Common.ServiceInfrastructure
{
    public interface ICommandHandler<in TCommand> where TCommand : ICommand
    {
        void Execute(TCommand command);
    }

}
