namespace Essbase.ConnectionFactories
{
    /// <summary>
    /// The Adomd connection factory; the module registers it as a singleton under this contract
    /// and as a handler of the application closing.
    /// </summary>
    public interface IAdomdConnectionFactory : IEssbaseConnectionFactory
    {
    }
}
