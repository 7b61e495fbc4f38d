/*
 * Bundles the export settings, the source document and the HTML writer behind get-only properties.
 */
using FormatProviders.Xbrl.Contracts;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using Data;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface IInlineXbrlExportingContext
    {
        InlineXbrlExportSettings Settings { get; }
        IRatDocument Document { get; }
        IHtmlWriter Writer { get; }
    }
}
