/*
 * Base for validators that look up taxonomy IDs in trees from the licensing service. Validate
 * null-checks the document, then calls ValidateImpl. The licensed or full tree is chosen by the
 * document's IsDPMDocument flag and is built anew on each IsLicensed or Contains call. The search
 * is breadth-first, level by level below the root, and the root's own UniqueId is never compared.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Services.Contracts.TaxonomyLicensing;
using EnsureThat;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal abstract class TaxonomyValidatorBase : IOpenDocumentValidator
    {
        private readonly ITaxonomyLicensingService _taxonomyLicensingService;

        protected TaxonomyValidatorBase(ITaxonomyLicensingService taxonomyLicensingService)
        {
            Ensure.That(taxonomyLicensingService, "taxonomyLicensingService").IsNotNull();

            _taxonomyLicensingService = taxonomyLicensingService;
        }

        public OpenDocumentValidationResult Validate(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            return ValidateImpl(document);
        }

        protected bool IsLicensed(string taxonomyId, IRatDocument document)
        {
            return Contains(GetLicensedTaxonomiesRoot(document), taxonomyId);
        }

        protected bool Contains(string taxonomyId, IRatDocument document)
        {
            return Contains(GetAllTaxonomiesRoot(document), taxonomyId);
        }

        private TaxonomySelectorItem GetLicensedTaxonomiesRoot(IRatDocument document)
        {
            return _taxonomyLicensingService.InitializeLicensedTaxonomies(document.IsDPMDocument);
        }

        private TaxonomySelectorItem GetAllTaxonomiesRoot(IRatDocument document)
        {
            return _taxonomyLicensingService.InitializeAllTaxonomies(document.IsDPMDocument);
        }

        private static bool Contains(TaxonomySelectorItem root, string taxonomyId)
        {
            return TryFindInConfig(taxonomyId, root) != null;
        }

        /// <summary>
        /// The root is used only for its Children, so an ID equal to the root's does not count as
        /// found.
        /// </summary>
        private static TaxonomySelectorItem TryFindInConfig(string uniqueId, TaxonomySelectorItem root)
        {
            return TryFindInConfig(uniqueId, root.Children);
        }

        /// <summary>
        /// Each level is matched by exact string equality, then all of its children form the next
        /// level. With root children [A, B], A's child A1 and B's child B1, searching "B1" misses
        /// [A, B], then finds it in [A1, B1]. An empty level returns null and ends the recursion.
        /// </summary>
        private static TaxonomySelectorItem TryFindInConfig(
            string uniqueId, IReadOnlyCollection<TaxonomySelectorItem> items)
        {
            if (!items.Any()) return null;

            return
                items.FirstOrDefault(tsi => tsi.UniqueId == uniqueId) ??
                TryFindInConfig(uniqueId, items.SelectMany(tsi => tsi.Children).ToReadOnly());
        }

        protected abstract OpenDocumentValidationResult ValidateImpl(IRatDocument document);
    }
}
