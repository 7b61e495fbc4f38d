/*
 * Processes a document together with a snapshot of its style clones.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace Services.Presentation.Contracts
{
    public interface IStylesSnapshotProcessor
    {
        void Process(Document document, StylesSnapshot stylesSnapshot);
    }
}
