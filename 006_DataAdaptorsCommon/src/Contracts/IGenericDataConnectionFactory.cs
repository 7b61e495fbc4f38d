namespace DataAdaptors.Common.Contracts
{
    /// <summary>
    /// Builds data connections from their stored XML, or as copies under a new id.
    /// </summary>
    public interface IGenericDataConnectionFactory
    {
        IGenericDataConnection FromXml(string xml);

        IGenericDataConnection Clone(IGenericDataConnection connection);
    }
}
