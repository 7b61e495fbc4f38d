/*
 * Sets the document's FilePath to the save target; on a plain save it is unchanged.
 */
namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class SetDocumentFilePathProcessor : SaveFileProcessorBase
    {
        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            @params.Document.FilePath = @params.FilePath;
        }
    }
}
