using Common;

namespace DataAdaptors.Common.Contracts
{
    /// <summary>
    /// Builds data connections from their stored XML, or as copies under a new id (Clone, through
    /// IFactory, which the version synchronization takes).
    /// </summary>
    public interface IGenericDataConnectionFactory : IFactory<IGenericDataConnection>
    {
        IGenericDataConnection FromXml(string xml);
    }
}
