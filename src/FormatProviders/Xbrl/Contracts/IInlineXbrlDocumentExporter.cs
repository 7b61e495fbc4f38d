/*
 * Contract that renders a document as an inline XBRL string under given export settings.
 */
using Data;

namespace FormatProviders.Xbrl.Contracts
{
    #region Inherited Interfaces

    public interface IInlineXbrlDocumentExporter
    {
        string Export(InlineXbrlExportSettings exportSettings, IRatDocument document);
    }

    #endregion // Inherited Interfaces
}
