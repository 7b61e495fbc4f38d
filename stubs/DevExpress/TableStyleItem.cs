// Stands in for DevExpress RichEdit's table style gallery item (DevExpress.Xpf.RichEdit.UI): the
// caption of a table-styles gallery item, naming the style it applies.
namespace DevExpress.Xpf.RichEdit.UI
{
    public class TableStyleItem
    {
        public string StyleName { get; set; }
    }
}
