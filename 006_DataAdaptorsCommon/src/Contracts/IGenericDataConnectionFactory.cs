using Common;

namespace DataAdaptors.Common.Contracts
{
    /// <summary>
    /// Builds generic data connections from their stored XML and copies them under a new id.
    /// </summary>
    public interface IGenericDataConnectionFactory : IFactory<IGenericDataConnection>
    {
        IGenericDataConnection FromXml(string xml);
    }
}
