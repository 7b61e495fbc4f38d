// Stands in for DevExpress RichEdit's layout elements of headers and footers, footnotes, endnotes and
// text boxes (DevExpress.XtraRichEdit.API.Layout), which the editor view tells apart from the main
// body. Nothing lays these out here.
namespace DevExpress.XtraRichEdit.API.Layout
{
    public abstract class LayoutHeaderFooterBase : LayoutElement
    {
    }

    public class LayoutTextBox : LayoutElement
    {
        public override LayoutType Type => LayoutType.TextBox;
    }

    public class LayoutFootnote : LayoutElement
    {
        public override LayoutType Type => LayoutType.FootnoteContentElement;
    }

    public class LayoutFootnoteSeparator : LayoutFootnote
    {
    }

    public class LayoutFootnoteContinuationNotice : LayoutFootnote
    {
    }

    public class LayoutFootnoteContinuationSeparator : LayoutFootnote
    {
    }

    public class LayoutEndnote : LayoutElement
    {
        public override LayoutType Type => LayoutType.EndNoteContentElement;
    }

    public class LayoutEndnoteSeparator : LayoutEndnote
    {
    }

    public class LayoutEndnoteContinuationNotice : LayoutEndnote
    {
    }

    public class LayoutEndnoteContinuationSeparator : LayoutEndnote
    {
    }
}
