/*
 * Builds the names used for a document's taxonomy extension package from the current document's
 * entity and current-period date. The file name joins the entity identifier and the date as
 * year-month-day, while the display name joins the entity name, the year and a fixed suffix. Both
 * rely on the private helpers picking exactly one entity and one period, and they throw when that
 * choice fails.
 */
using System;
using System.Globalization;
using System.Linq;

using EnsureThat;

using Data;

using Services.Contracts.CurrentDocument;
using Services.Contracts.TaxonomyExtension;
using TaxonomyData;


namespace Services.TaxonomyExtension
{
    internal sealed class TaxonomyExtensionNamingService : ITaxonomyExtensionNamingService
    {
        private const string TaxonomyPackageNamePostfix = "XBRL Taxonomy";

        private readonly ICurrentDocumentService _currentDocumentService;


        public TaxonomyExtensionNamingService(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _currentDocumentService = currentDocumentService;

        }

        public string GetExtensionPackageFileName()
        {
            return String.Format("{0}-{1:yyyy-MM-dd}", GetCurrentEntity().EntityIdentifier, GetCurrentPeriodClosingDate());
        }

        public string GetTaxonomyPackageName()
        {
            // The year is formatted with the invariant culture so its digits don't depend on the
            // user's regional settings.
            return GetTaxonomyPackageName(GetCurrentEntity().Name, GetCurrentPeriodClosingDate().Year.ToString(CultureInfo.InvariantCulture));
        }

        public string GetTaxonomyPackageName(string entityName, string currentPeriodClosingDateYear)
        {
            // For entityName "E" and year "Y" the result is "E Y XBRL Taxonomy".
            return entityName + " " + currentPeriodClosingDateYear + " " + TaxonomyPackageNamePostfix;
        }

        private XbrlEntity GetCurrentEntity()
        {
            // With exactly one entity it is used whether or not it is default; with zero or
            // several, exactly one must be default or Single throws.
            if (_currentDocumentService.CurrentDocument.Entities.Count != 1)
            {
                return _currentDocumentService.CurrentDocument.Entities.Single(en => en.IsDefault);
            }

            return _currentDocumentService.CurrentDocument.Entities.Single();
        }

        private DateTime GetCurrentPeriodClosingDate()
        {
            // Returns the StartDate of the first default period in the current-period category
            // with the StartDate role; First throws when no period matches.
            return _currentDocumentService.CurrentDocument.Periods
                .First(p => p.CategoryId == XbrlPeriod.CurrentPeriodCategoryId
                    && p.Role == PeriodRole.StartDate
                    && p.IsDefault)
                .StartDate;
        }
    }
}
