/*
 * How a report starts: blank, from a document, template or fixed format.
 */
namespace Data.Enums
{
    public enum ReportType
    {
        FreeFormatBlank,
        FromDocument,
        FromTemplate,
        FixedFormat
    }
}
