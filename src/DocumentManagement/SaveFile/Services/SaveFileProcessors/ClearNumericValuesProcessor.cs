/*
 * Save step that clears a template's numeric tag values, only on a save-as and only if the numeric
 * values service agrees, which includes asking the user. The service tests the document's current
 * Type, so this step clears values only if the document is still typed as Template when it runs.
 */
using EnsureThat;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class ClearNumericValuesProcessor : SaveFileProcessorBase
    {
        private readonly INumericValuesService _numericValuesService;

        public ClearNumericValuesProcessor(INumericValuesService numericValuesService)
        {
            Ensure.That(numericValuesService, nameof(numericValuesService)).IsNotNull();

            _numericValuesService = numericValuesService;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            if (IsSaveAs(@params) && ShouldClearNumericValues(@params))
            {
                ClearNumericValues(@params);
            }
        }

        private static bool IsSaveAs(SaveFileProcessorParams @params)
        {
            return @params.IsSaveAs;
        }

        private bool ShouldClearNumericValues(SaveFileProcessorParams @params)
        {
            return _numericValuesService.ShouldClearNumericValues(@params.Document);
        }

        private void ClearNumericValues(SaveFileProcessorParams @params)
        {
            _numericValuesService.ClearNumericValues(@params.Document);
        }
    }
}
