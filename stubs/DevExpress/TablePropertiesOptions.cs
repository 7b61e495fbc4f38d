// Stands in for the DevExpress RichEdit model's table property flags: which of a table's own
// properties are set on it rather than taken from its style.
namespace DevExpress.XtraRichEdit.Model
{
    public class TablePropertiesOptions
    {
        public bool UseShadingInfoIndex { get; set; }
    }
}
