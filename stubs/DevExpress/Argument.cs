// Stands in for DevExpress RichEdit's field argument (DevExpress.XtraRichEdit): one argument of a
// DOCVARIABLE field as handed to CalculateDocumentVariable, with its text.
namespace DevExpress.XtraRichEdit
{
    public class Argument
    {
        public Argument(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
