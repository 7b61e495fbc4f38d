// Stands in for DevExpress RichEdit's printing page canvas: the canvas a page painter draws on when
// the page is printed. Nothing prints here, so no painter is handed one.
using DevExpress.XtraRichEdit.API.Layout;

namespace DevExpress.Xpf.RichEdit
{
    public class PrintingPageCanvas : GraphicsCanvas
    {
    }
}
