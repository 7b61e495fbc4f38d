/*
 * Names the parts of a document's data that can be handled separately.
 */
namespace Services
{
    public enum RatDocumentDataBundle
    {
        WholeDocument,
        Common,
        XbrlTagData,
        NewDocumentWizardData,
        MigrateDataAdaptorsData,
        ImportValuesData,
        RefreshLinksData
    }
}
