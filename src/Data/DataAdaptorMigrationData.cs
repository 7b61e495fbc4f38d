/*
 * Pairs a source and a target tag anchor for a migration.
 */
namespace Data
{
    public class DataAdaptorMigrationData
    {
        public ITagAnchor From { get; set; }
        public ITagAnchor To { get; set; }
    }
}
