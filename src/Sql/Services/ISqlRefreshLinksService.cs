namespace Sql.Services
{
    using Sql.Models;

    /// <summary>
    /// Manages the refresh links processes of the SQL data adaptor.
    /// </summary>
    public interface ISqlRefreshLinksService : IRefreshLinksService<SqlDataAdaptor>
    {
    }
}
