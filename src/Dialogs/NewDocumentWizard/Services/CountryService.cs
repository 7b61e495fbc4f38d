namespace Dialogs.NewDocumentWizard.Services
{
    using System.Collections.Generic;
    using System.Linq;

    using Data;

    using EnsureThat;

    using Interfaces;

    using global::Services.Contracts.Taxonomy;

    /// <inheritdoc />
    public class CountryService : ICountryService
    {
        private readonly ITaxonomyService _taxonomyService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CountryService"/> class.
        /// </summary>
        /// <param name="taxonomyService">An <see cref="ITaxonomyService"/> instance.</param>
        public CountryService(ITaxonomyService taxonomyService)
        {
            // Rejects a null service at construction, so GetCountries never has to check it.
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

            _taxonomyService = taxonomyService;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<Country> GetCountries()
        {
            // ToList copies the taxonomy service result, so callers get a fixed list that later
            // changes there do not alter.
            return _taxonomyService.GetCountries().ToList();
        }
    }
}
