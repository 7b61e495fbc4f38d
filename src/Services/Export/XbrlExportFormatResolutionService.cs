using Common;
using Common.Extensions;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;

namespace Services.Export
{
    internal sealed class XbrlExportFormatResolutionService : IXbrlExportFormatResolutionService
    {
        /// <summary>
        /// These identifiers are compared with ==, which is an ordinal, case-sensitive match, so
        /// their letter case must match the stored UniqueId exactly.
        /// </summary>
        private const string CustomXbrlNaming = "334EE101-9645-4570-B15A-ECED62D62BBD";
        private const string CipcAuthority = "761F9811-98DF-4958-84D2-305F2FA9A8FF";
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        
        public XbrlExportFormatResolutionService(ICurrentDocumentService currentDocumentService, IDocumentTaxonomyFinder documentTaxonomyFinder)
        {
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _currentDocumentService = currentDocumentService;
        }

        public bool IsCustomXbrlNamingRequired(Data.TaxonomySelectorItem authority)
        {
            // True comes back only when the current document is a DPM document, the authority
            // carries the custom naming id, a taxonomy is found for the document, and that
            // taxonomy's CustomXbrlName is not blank; any other case falls through to false.
            if (_currentDocumentService.CurrentDocument.IsDPMDocument)
            {
                if (authority?.UniqueId == CustomXbrlNaming)
                {
                    if (_documentTaxonomyFinder.TryGetTaxonomy(_currentDocumentService.CurrentDocument).Match(out var taxonomy))
                    {
                        return !string.IsNullOrWhiteSpace(taxonomy.CustomXbrlName);
                    }
                }
            }
            return false;
        }

        public bool IsCipcTaxonomy(Data.TaxonomySelectorItem authority)
        {
            return authority?.UniqueId == CipcAuthority;
        }
    }
}
