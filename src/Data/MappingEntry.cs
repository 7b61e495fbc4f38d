/*
 * Data entry extended with a root column entry id, which stays empty unless it is given to the
 * four-argument constructor.
 */
namespace Data
{
    public class MappingEntry : DataEntry
    {
        public string RootColumnEntryId { get; set; } = string.Empty;

        public MappingEntry(MappingColumn column) : base(column)
        {

        }

        public MappingEntry(string uniqueId, string columnId, string mappedValue, string rootColumnEntryId) : base(uniqueId, columnId, mappedValue)
        {
            RootColumnEntryId = rootColumnEntryId;
        }
    }
}
