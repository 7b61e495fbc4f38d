/*
 * Holds the entity page of the new-document wizard: entity name, identifier, country and
 * identifier scheme, all checked by EntityViewModelValidator. The scheme list is rebuilt whenever
 * the unlicensed taxonomy root, the selected country or the selected taxonomy changes, and
 * choosing a scheme copies its URI into IdentifierSchemeUrl. Prism events from other wizard pages
 * drive the XBRL-output switch, the selected taxonomy and a chosen template. When the wizard is
 * confirmed or cancelled the handlers unsubscribe, and only on confirm does the wizard service
 * read the values back from this object.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.Properties;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using FluentValidation;
using Prism.Events;

namespace Dialogs.NewDocumentWizard.ViewModels.EntityPageViewModels
{
    public class EntityViewModel : ValidatableViewModel
    {
        /// <summary>
        /// Matched as a substring of SchemeDescription. ESEF-based taxonomies keep only schemes
        /// that contain it, and other taxonomies default to the first scheme that does not contain
        /// it.
        /// </summary>
        private static string LeiNamePart = "LEI";

        private readonly INewDocumentWizardTaxonomyService _newDocumentWizardTaxonomyService;

        private readonly INewDocumentWizardService _newDocumentWizardService;

        private readonly IEventAggregator _eventAggregator;

        private readonly ICountryService _countryService;

        private Country _selectedCountry;

        private EntityScheme _selectedScheme;

        private string _entityName = Resources.NewDocumentWizardViewEntityNameDefaultValue;

        private string _entityIdentifier = string.Empty;

        private string _identifierSchemeUrl = string.Empty;

        /// <summary>
        /// Its Children are per-country groups, matched by Label against the selected country's
        /// Name; the matching group's Schemes fill EntitySchemes.
        /// </summary>
        private TaxonomySelectorItem _unlicensedTaxonomyRoot;

        /// <summary>
        /// Last taxonomy received from SelectedTaxonomyChangedEvent; while it is null,
        /// UpdateEntitySchemes treats the taxonomy as not ESEF-based.
        /// </summary>
        private TaxonomySelectorItem _taxonomyGroup;

        /// <summary>
        /// Mirrors the last XBRL-output flag received, starting as true.
        /// </summary>
        private bool _isExtendedMode = true;

        public EntityViewModel(
            ICountryService countryService,
            INewDocumentWizardTaxonomyService newDocumentWizardTaxonomyService,
            IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService)
        {
            Ensure.That(countryService).IsNotNull();
            Ensure.That(newDocumentWizardTaxonomyService).IsNotNull();
            Ensure.That(eventAggregator).IsNotNull();
            Ensure.That(newDocumentWizardTaxonomyService).IsNotNull();

            _countryService = countryService;
            _newDocumentWizardTaxonomyService = newDocumentWizardTaxonomyService;
            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;

            // Members are initialized before handlers are attached, so the initial root, country
            // and scheme are set before any published event can change them.
            InitializeMembers();
            AttachHandlers();
            // Runs the validator over all properties once, so the initial values are checked
            // before the user edits anything.
            ValidateAllAsync();
        }

        public ObservableCollection<Country> Countries { get; } = new ObservableCollection<Country>();

        public ObservableCollection<EntityScheme> EntitySchemes { get; } = new ObservableCollection<EntityScheme>();

        public string EntityName
        {
            get => _entityName;
            set => SetAndValidateValue(ref _entityName, value);
        }

        public string EntityIdentifier
        {
            get => _entityIdentifier;
            set => SetAndValidateValue(ref _entityIdentifier, value);
        }

        public string IdentifierSchemeUrl
        {
            get => _identifierSchemeUrl;

            set
            {
                // The raw value is compared but the trimmed value is stored. If "x" is stored,
                // setting " x " passes this check, stores "x" again, and still raises change and
                // validation.
                if (value == _identifierSchemeUrl)
                {
                    return;
                }

                _identifierSchemeUrl = value?.Trim();

                // The URL is written into the selected scheme object itself, so selecting that
                // same object again restores the typed URL through the SelectedScheme setter.
                if (SelectedScheme != null)
                {
                    SelectedScheme.SchemeUri = _identifierSchemeUrl;
                }

                OnPropertyChanged(nameof(IdentifierSchemeUrl));
                ValidateAsync(nameof(IdentifierSchemeUrl));
            }
        }

        /// <summary>
        /// Editable when no scheme is selected or when the selected scheme has the same description
        /// as EntityScheme.Other.
        /// </summary>
        public bool IsIdentifierSchemeUrlEnabled =>
            SelectedScheme == null || SelectedScheme.SchemeDescription == EntityScheme.Other.SchemeDescription;

        public TaxonomySelectorItem UnlicensedTaxonomyRoot
        {
            get => _unlicensedTaxonomyRoot;
            set
            {
                // Rebuilds the scheme list only when SetValue reports a change; the rebuild also
                // resets SelectedScheme.
                if (!SetValue(ref _unlicensedTaxonomyRoot, value))
                {
                    return;
                }

                UpdateEntitySchemes();
            }
        }

        public Country SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                // A country change is validated and then rebuilds the scheme list for that
                // country, which replaces the current scheme selection.
                if (!SetAndValidateValue(ref _selectedCountry, value))
                {
                    return;
                }

                UpdateEntitySchemes();
            }
        }

        public EntityScheme SelectedScheme
        {
            get => _selectedScheme;

            set
            {
                if (!SetAndValidateValue(ref _selectedScheme, value))
                {
                    return;
                }

                // A null scheme leaves IdentifierSchemeUrl as it was and skips the dependent
                // notifications and revalidation.
                if (value == null)
                {
                    return;
                }

                // Copies the scheme's URI and then refreshes URL enablement. The URL and
                // identifier are revalidated against the new scheme.
                IdentifierSchemeUrl = value.SchemeUri;
                OnPropertyChanged(nameof(IsIdentifierSchemeUrlEnabled));
                OnPropertyChanged(nameof(IdentifierSchemeUrl));
                OnPropertyChanged(nameof(EntityIdentifier));
                ValidateAsync(nameof(IdentifierSchemeUrl));
                ValidateAsync(nameof(EntityIdentifier));
            }
        }

        public bool IsExtendedMode
        {
            get => _isExtendedMode;

            set => SetValue(ref _isExtendedMode, value);
        }

        protected override IValidator GetValidator() => new EntityViewModelValidator();

        /// <summary>
        /// The list is built in order: the matching country group's schemes, then Eea if both root
        /// and country are set, and Other in every case. Example: a group [A containing "LEI", B]
        /// gives [A, B, Eea, Other]. An ESEF-based taxonomy trims this to [A] and selects A; any
        /// other taxonomy keeps all four and selects B. If nothing contains the substring under
        /// ESEF, the list ends empty and SelectedScheme becomes null.
        /// </summary>
        private void UpdateEntitySchemes()
        {
            EntitySchemes.Clear();

            if (UnlicensedTaxonomyRoot != null && SelectedCountry != null)
            {
                var selectedCountryGroup = UnlicensedTaxonomyRoot.Children
                    .FirstOrDefault(child => child.Label == SelectedCountry.Name);
                if (selectedCountryGroup != null)
                {
                    EntitySchemes.AddRange(selectedCountryGroup.Schemes);
                }

                EntitySchemes.Add(EntityScheme.Eea);
            }

            EntitySchemes.Add(EntityScheme.Other);

            if (_taxonomyGroup is { IsEsefBasedTaxonomy: true })
            {
                // Iterates over a copy because removing from EntitySchemes while enumerating it
                // would throw.
                var newEntitySchemes = EntitySchemes.ToList();
                foreach (var scheme in newEntitySchemes.Where(scheme => !scheme.SchemeDescription.Contains(LeiNamePart)))
                {
                    EntitySchemes.Remove(scheme);
                }

                SelectedScheme = EntitySchemes.FirstOrDefault();
                return;
            }

            SelectedScheme = EntitySchemes.FirstOrDefault(scheme => !scheme.SchemeDescription.Contains(LeiNamePart));
        }

        /// <summary>
        /// Order matters here. Setting SelectedCountry rebuilds the list and picks a scheme, and
        /// the next line overrides that pick. With output off, selecting Other copies its URI, and
        /// the mock URL written after it also lands in the Other object's SchemeUri.
        /// </summary>
        private void OnIsXbrlOutputRequiredChangedEventPublished(bool isXbrlOutputRequired)
        {
            IsExtendedMode = isXbrlOutputRequired;
            if (isXbrlOutputRequired is false)
            {
                SelectedCountry = Countries.FirstOrDefault();
                SelectedScheme = EntityScheme.Other;
                IdentifierSchemeUrl = Resources.NewDocumentWizardViewIdentifierSchemeUrlMockValue;
                return;
            }

            // If no country matches the current region, SelectedCountry becomes null, so the list
            // holds only Other, or nothing under an ESEF-based taxonomy.
            SelectedCountry = Countries.FirstOrDefault(c => c.Code == RegionInfo.CurrentRegion.TwoLetterISORegionName);
            SelectedScheme = EntitySchemes.FirstOrDefault();
        }

        private void OnSelectedTaxonomyChangedEventPublished(TaxonomySelectorItem taxonomyGroup)
        {
            _taxonomyGroup = taxonomyGroup;
            UpdateEntitySchemes();
        }

        /// <summary>
        /// Applies a template only if it requires XBRL output, has an entry point and has a default
        /// entity; when several entities are default, the last one wins.
        /// </summary>
        private void OnWizardTemplateChangedEventPublished(IRatDocument template)
        {
            var lastDefaultEntity = template.Entities.LastOrDefault(e => e.IsDefault);

            if (template.AuthorSettings.IsXbrlOutputRequired is false ||
                template.AuthorSettings.EntryPointId is null ||
                (lastDefaultEntity is null))
            {
                return;
            }

            // The country is set first because it rebuilds EntitySchemes, which the scheme lookup
            // below then searches; unmatched values fall back to the first entries.
            SelectedCountry = Countries.FirstOrDefault(c => c.Code == lastDefaultEntity.CountryOfIncorporation.Code)
                              ?? Countries.First();

            SelectedScheme = EntitySchemes
                                 .FirstOrDefault(s => s.SchemeDescription == lastDefaultEntity.Scheme.SchemeDescription)
                             ?? EntitySchemes.FirstOrDefault();
        }

        /// <summary>
        /// Unsubscribes from all four events on both confirm and cancel, so this instance stops
        /// reacting once the wizard closes.
        /// </summary>
        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>()
                .Unsubscribe(OnIsXbrlOutputRequiredChangedEventPublished);

            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Unsubscribe(OnSelectedTaxonomyChangedEventPublished);

            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnWizardTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);

            if (isConfirmed is false)
            {
                return;
            }

            _newDocumentWizardService.FillEntityViewModelData(this);
        }

        /// <summary>
        /// Setting the root first builds a list containing only Other, because no country is set
        /// yet; the country assignment then rebuilds it with that country's schemes and Eea.
        /// </summary>
        private void InitializeMembers()
        {
            UnlicensedTaxonomyRoot = _newDocumentWizardTaxonomyService.GetUnlicensedTaxonomyRoot();

            Countries.AddRange(_countryService.GetCountries());
            SelectedCountry =
                Countries.FirstOrDefault(c => c.Code == RegionInfo.CurrentRegion.TwoLetterISORegionName);
        }

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Subscribe(
                OnIsXbrlOutputRequiredChangedEventPublished);
            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Subscribe(OnSelectedTaxonomyChangedEventPublished);
            // The filter drops null templates before the handler runs, because the handler
            // dereferences the template without a check. ThreadOption.PublisherThread runs the
            // handler on the publishing thread, and false keeps only a weak reference to the
            // subscriber.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnWizardTemplateChangedEventPublished, ThreadOption.PublisherThread, false, t => t is not null);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }
    }
}
