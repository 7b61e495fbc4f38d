namespace Data.Interfaces
{
    public interface IMappingTableFactory
    {
        /// <summary>
        /// Copies the table with copies of its columns and entries.
        /// </summary>
        MappingTable Clone(MappingTable mappingTable);
    }
}
