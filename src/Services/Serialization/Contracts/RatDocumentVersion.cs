/*
 * Orders the known document versions, and ranges compare versions by these numeric values.
 */
namespace Services.Serialization.Contracts
{
    public enum RatDocumentVersion
    {
        LegacyRa = 0,
        Ra = 1,
        V1 = 2
    }
}
