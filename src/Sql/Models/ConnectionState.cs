namespace Sql.Models
{
    /// <summary>
    /// State of SQL connection.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Connection is closed.
        /// </summary>
        Closed = 0,

        /// <summary>
        /// Connection is opened.
        /// </summary>
        Opened = 1,
    }
}
