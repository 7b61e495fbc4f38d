/*
 * Sets the indent of tables whose style is "Table (i)", in every segment of the document.
 */
namespace Services.Presentation.DocumentStyles.StyleIndentation
{
    using DevExpress.XtraRichEdit.API.Native;

    internal sealed class TableIndentationUpdater : StyleIndentationUpdaterBase
    {
        public TableIndentationUpdater() : base(true)
        {
        }

        protected override void ApplyIndentation(Document document, float indentationValue)
        {
            foreach (Table table in document.Tables)
            {
                // Matches the exact style name. A table with any other style keeps its indent.
                if (table.Style.Name == "Table (i)")
                {
                    table.Indent = indentationValue;
                }
            }
        }
    }
}
