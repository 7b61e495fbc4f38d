/*
 * Represents a group of taxonomies that share a UniqueId. It shows the first taxonomy's group name
 * and one view model per distinct typed dimension name. AddTaxonomy swaps in another language of
 * an already loaded taxonomy and otherwise adds each new taxonomy once; GroupContainsTaxonomy
 * checks membership by UniqueId.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Data;
using Common.ViewModelInfrastructure;
using Services.Contracts.Taxonomy;
using TaxonomyData;

namespace GalveRia.CustomSecondaryTags
{
    public class TypedTaxonomyViewModel : ViewModel
    {
        private readonly ITaxonomyService _taxonomyService;

        private readonly IList<ApplicationTaxonomy> _taxonomies;

        private ObservableCollection<TypedDimensionViewModel> _typedDimensions;

        /// <summary>
        /// This constructor leaves the taxonomy service null. Adding a taxonomy with typed
        /// dimensions therefore needs the two-argument constructor, which passes the service on to
        /// each dimension view model.
        /// </summary>
        public TypedTaxonomyViewModel()
        {
            _taxonomies = new List<ApplicationTaxonomy>();
            this.TypedDimensions = new ObservableCollection<TypedDimensionViewModel>();
        }

	    public TypedTaxonomyViewModel(ApplicationTaxonomy taxonomy, ITaxonomyService taxonomyService): this()
        {
            _taxonomyService = taxonomyService;
            AddTaxonomy(taxonomy);
        }

        public string DisplayLabel
        {
            get
            {
                return _taxonomies?.Count > 0 ? _taxonomies[0].TaxonomyGroupName : string.Empty;
            }
        }

        public string UniqueId
        {
            get
            {
                return _taxonomies?.Count > 0 ? _taxonomies[0].UniqueId : string.Empty;
            }
        }

        public ObservableCollection<TypedDimensionViewModel> TypedDimensions
        {
            get
            {
                return _typedDimensions;
            }
            set
            {
                _typedDimensions = value;
                OnPropertyChanged(nameof(TypedDimensions));
            }
        }

        public void AddTaxonomy(ApplicationTaxonomy taxonomy)
        {
            // Suppose taxonomy T is loaded in one language. Adding T in another language removes
            // the old entry and its dimension view models, matched by dimension name only, and the
            // new one is then added below. Adding T again in the same language changes nothing.
            var typedTaxonomy = _taxonomies.Where(loadedTaxonomy => loadedTaxonomy.UniqueId == taxonomy.UniqueId && loadedTaxonomy.Language != taxonomy.Language).FirstOrDefault();
            if (typedTaxonomy != null)
            {
                _taxonomies.Remove(typedTaxonomy);

                typedTaxonomy.TypedDimensions.ForEach((typedDim) =>
                {
                    var existingTypedDim = TypedDimensions.Where(dim => dim.DimensionId == typedDim.Name).FirstOrDefault();
                    // Removing does nothing when no dimension with that name is shown.
                    TypedDimensions.Remove(existingTypedDim);
                });
            }

                if (!_taxonomies.Any(loadedTaxonomy => loadedTaxonomy.UniqueId == taxonomy.UniqueId))
                {
                    _taxonomies.Add(taxonomy);

                    taxonomy.TypedDimensions.ForEach((typedDim) =>
                    {
                        // A dimension name already shown is not added twice, so a shared dimension
                        // keeps the view model built for the taxonomy that added it first.
                        if (! TypedDimensions.Any(loadedTypedDim => loadedTypedDim.DimensionId == typedDim.Name))
                        {
                            var newTypedDim = new TypedDimensionViewModel(_taxonomyService, typedDim, taxonomy.UniqueId);
                            TypedDimensions.Add(newTypedDim);
                        }
                    });
                }


        }

        internal bool GroupContainsTaxonomy(string taxonomyId)
        {
            return _taxonomies.Any(taxonomy => taxonomy.UniqueId == taxonomyId);
        }
    }
}
