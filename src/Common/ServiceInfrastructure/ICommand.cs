namespace Common.ServiceInfrastructure
{
    /// <summary>
    /// Marks a request that an ICommandHandler executes.
    /// </summary>
    public interface ICommand
    {
    }
}
