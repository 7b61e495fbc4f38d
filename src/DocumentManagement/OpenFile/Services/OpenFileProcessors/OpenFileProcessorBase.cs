/*
 * Base class for open-file steps. Process rejects a null document or a blank path before calling
 * the subclass's ProcessImpl, so subclasses never receive those arguments. IsLegacyDocument lets
 * subclasses test the path against the legacy-document extensions.
 */
#region

using Common.Constants;
using Data;

using EnsureThat;

#endregion

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{

    internal abstract class OpenFileProcessorBase : IOpenFileProcessor
    {

        protected abstract void ProcessImpl(IRatDocument document, string filePath);
        public void Process(IRatDocument document, string filePath)
        {
           Ensure.That(document).IsNotNull();
            Ensure.That(filePath).IsNotNullOrWhiteSpace();
            ProcessImpl(document, filePath);
        }

        protected bool IsLegacyDocument(string filePath) =>
            FileExtensions.IsLegacyDocument(filePath);

    }

}
