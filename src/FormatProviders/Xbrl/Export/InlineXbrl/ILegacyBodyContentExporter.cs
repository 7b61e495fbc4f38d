/*
 * Declares a single parameterless Export operation for the legacy body path.
 */
namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface ILegacyBodyContentExporter
    {
        void Export();
    }
}
