/*
 * Whether a data connection is closed or opened.
 */
namespace OneStream.Models
{
    public enum ConnectionState
    {
        Closed,
        Opened
    }
}
