namespace Essbase.ConnectionFactories
{
    /// <summary>
    /// The Web connection factory; the module registers it as a singleton under this contract
    /// and as a handler of the application closing.
    /// </summary>
    public interface IWebConnectionFactory : IEssbaseConnectionFactory
    {
    }
}
