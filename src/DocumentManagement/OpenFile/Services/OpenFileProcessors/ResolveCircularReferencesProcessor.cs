/*
 * Open-file step that hands the opened document to the circular-reference resolution service,
 * which replaces circular calculations with the default data adaptor. The path argument is
 * ignored. The alias at the top gives the long interface name a shorter form inside this file.
 */
#region

using EnsureThat;
using Data;
using CircularReferenceResolutionService =
    Services.Contracts.CalculationAdaptor.ICircularReferenceResolutionService;

#endregion

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{

    internal sealed class ResolveCircularReferencesProcessor : OpenFileProcessorBase
    {
        public ResolveCircularReferencesProcessor(
            CircularReferenceResolutionService
                circularReferenceResolutionService)
        {
            Ensure.That(circularReferenceResolutionService).IsNotNull();
            _circularReferenceResolutionService =
                circularReferenceResolutionService;
        }

        protected override void ProcessImpl(IRatDocument document, string _) => _circularReferenceResolutionService.ReplaceCircularCalculationsWithDefaultDataAdaptor(document);
        
        #region Fields

        private readonly CircularReferenceResolutionService
            _circularReferenceResolutionService;

        #endregion
    }

}
