/*
 * Declares a single parameterless Export operation for the document body.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface IBodyContentExporter
    {
        void Export();
    }
}
