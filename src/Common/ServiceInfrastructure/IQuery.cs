namespace Common.ServiceInfrastructure
{
    /// <summary>
    /// Marks a request that an IQueryHandler answers.
    /// </summary>
    public interface IQuery
    {
    }
}
