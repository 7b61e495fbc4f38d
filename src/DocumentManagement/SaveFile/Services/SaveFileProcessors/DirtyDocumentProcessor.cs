/*
 * Clears the document's IsDirty flag as one step of the save processor sequence.
 */
namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class DirtyDocumentProcessor : SaveFileProcessorBase
    {
        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            @params.Document.IsDirty = false;
        }
    }
}
