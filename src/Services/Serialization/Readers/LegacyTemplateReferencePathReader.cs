/*
 * Sets TemplateReferencePath from the parsed path with its extension replaced by .rapt, or to
 * empty on failure.
 */
using System.IO;

using Data;

namespace Services.Serialization.Readers
{
    internal sealed class LegacyTemplateReferencePathReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            // For example, folder/report.old becomes folder/report.rapt, and a path with no
            // extension gets .rapt appended.
            document.TemplateReferencePath = Path.ChangeExtension(parsedValue, ".rapt");
        }

        protected override void OnFailure(IRatDocument document)
        {
            document.TemplateReferencePath = string.Empty;
        }
    }
}
