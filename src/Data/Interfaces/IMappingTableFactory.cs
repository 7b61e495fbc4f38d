using Common;

namespace Data.Interfaces
{
    /// <summary>
    /// Copies a mapping table with copies of its columns and entries.
    /// </summary>
    public interface IMappingTableFactory : IFactory<MappingTable>
    {
    }
}
