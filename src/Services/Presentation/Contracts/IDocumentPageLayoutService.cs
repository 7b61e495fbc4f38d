/*
 * Holds the default page margins, orientation and paper size, and applies a default layout to a
 * whole document or to a single section.
 */
using DevExpress.XtraRichEdit.API.Native;
using Telerik.Windows.Documents.Model;
using Section = DevExpress.XtraRichEdit.API.Native.Section;

namespace Services.Presentation.Contracts
{
    public interface IDocumentPageLayoutService
    {
        PageMarginTypes DefaultPageMargin { get; set; }

        PageOrientation DefaultPageOrientation { get; set; }

        PaperTypes DefaultPageSize { get; set; }

        void SetDefaultLayout(Document content);

        void SetDefaultLayout(Section section);
    }
}
