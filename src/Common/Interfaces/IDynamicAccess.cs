/*
 * Reads and writes values by column name through a string indexer typed as object.
 */
namespace Common.Interfaces
{
    public interface IDynamicAccess
    {
        object this[string columnName] { get; set; }
    }
}
