/*
 * Same Export signature as IInlineXbrlDocumentExporter, declared as a separate interface type.
 */
using Data;

namespace FormatProviders.Xbrl.Contracts
{
    #region Inherited Interfaces

    public interface ILegacyInlineXbrlDocumentExporter
    {
        string Export(InlineXbrlExportSettings exportSettings, IRatDocument document);
    }

    #endregion // Inherited Interfaces
}
