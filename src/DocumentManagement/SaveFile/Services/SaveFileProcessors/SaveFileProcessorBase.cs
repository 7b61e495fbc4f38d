/*
 * Common base for save steps: Process rejects a null params object, then runs the step's own
 * ProcessImpl.
 */
using EnsureThat;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal abstract class SaveFileProcessorBase : ISaveFileProcessor
    {
        protected abstract void ProcessImpl(SaveFileProcessorParams @params);

        #region ISaveFileProcessor

        public void Process(SaveFileProcessorParams @params)
        {
            Ensure.That(@params, nameof(@params)).IsNotNull();

            ProcessImpl(@params);
        }

        #endregion
    }
}
