/*
 * Carries the document and the tagging operation for a tag selection command. SelectedTable is
 * left null by the constructor and has to be set separately.
 */
using Data.Enums;
using DevExpress.XtraRichEdit.API.Native;

namespace GalveRia.Commands.Tagging.Models
{
    public class TagSelectionCommandParams
    {
        public TagSelectionCommandParams(Document document, TaggingOperation taggingOperation)
        {
            Document = document;
            TaggingOperation = taggingOperation;
        }

        public Document Document { get; set; }

        public TaggingOperation TaggingOperation { get; set; }

        public Table SelectedTable { get; set; }
    }
}
