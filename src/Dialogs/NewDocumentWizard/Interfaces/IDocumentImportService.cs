/*
 * Declares document import: one call takes default author settings and units, another tries to
 * load a typed file through a rich edit document server.
 */
using System.Collections.Generic;
using Data;
using DevExpress.XtraRichEdit;

namespace Dialogs.NewDocumentWizard.Interfaces
{
    public interface IDocumentImportService
    {
        void InitializeProperties(IAuthorSettings defaultSettings,
            IEnumerable<XbrlUnit> units);

        IRatDocument TryGetDocument(string path, SupportedFileType fileType, IRichEditDocumentServer documentServer);
    }
}
