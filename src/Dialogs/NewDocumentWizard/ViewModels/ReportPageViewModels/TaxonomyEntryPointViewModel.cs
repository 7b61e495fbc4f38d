/*
 * Drives the cascade from authority to taxonomy to entry point over the licensed taxonomy tree.
 * Setting SelectedAuthority picks a taxonomy and rebuilds the sorted Taxonomies list. Setting
 * SelectedTaxonomy publishes the change and picks an entry point, and setting SelectedEntryPoint
 * publishes that change in turn. A template that carries an entry point id locks these picks to
 * the template's taxonomy and entry point. Entry point information events hold the statement flags
 * that choose among entry points when a taxonomy has primary statements. Validation is switched
 * off while XBRL output is not required. Confirmation removes every subscription and, if accepted,
 * hands this object to the wizard service.
 */
using Common.Extensions;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using FluentValidation;
using Prism.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.ViewModelInfrastructure;
using EnsureThat;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public class TaxonomyEntryPointViewModel : ValidatableViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly INewDocumentWizardTaxonomyService _newDocumentWizardTaxonomyService;
        private readonly TaxonomyEntryPointViewModelValidator _taxonomyEntryPointViewModelValidator;

        private Data.TaxonomySelectorItem _taxonomyRoot;

        private Data.TaxonomySelectorItem _selectedAuthority;
        private Data.TaxonomySelectorItem _selectedTaxonomy;
        private Data.TaxonomySelectorItem _selectedEntryPoint;

        /// <summary>
        /// These ids are taken from the last template that carried an entry point id. They are read
        /// only while selection is locked.
        /// </summary>
        private string _templateTaxonomyId;
        private string _templateEntryPointId;

        /// <summary>
        /// Holds the injected validator while XBRL output is required and null otherwise.
        /// GetValidator returns whichever is current.
        /// </summary>
        private IValidator _currentValidator;

        /// <summary>
        /// Stays true until a template with an entry point id arrives. While it is false, the
        /// taxonomy and entry point lookups resolve the template's ids instead of choosing
        /// defaults.
        /// </summary>
        private bool _canTaxonomyAndEntryPointBeChanged = true;

        private bool _isTaxonomyExtensionImportRequested = false;
        /// <summary>
        /// These four flags start as true and are replaced by EntryPointInformationChangedEvent.
        /// They are only used to match entry points when IsTaxonomyEntryPointHidden is true.
        /// </summary>
        private bool _isStatementOfFinancialPositionCurrentNonCurrent = true;
        private bool _isProfitOrLossFunction = true;
        private bool _isOtherComprehensiveIncomeNetOfTax = true;
        private bool _isStatementOfCashFlowsDirect = true;

        public TaxonomyEntryPointViewModel(IEventAggregator eventAggregator, INewDocumentWizardService newDocumentWizardService, INewDocumentWizardTaxonomyService newDocumentWizardTaxonomyService, TaxonomyEntryPointViewModelValidator taxonomyEntryPointViewModelValidator)
        {
            EnsureThat.Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            EnsureThat.Ensure.That(newDocumentWizardService, nameof(newDocumentWizardService)).IsNotNull();
            EnsureThat.Ensure.That(newDocumentWizardTaxonomyService, nameof(newDocumentWizardTaxonomyService)).IsNotNull();
            EnsureThat.Ensure.That(taxonomyEntryPointViewModelValidator, nameof(taxonomyEntryPointViewModelValidator)).IsNotNull();

            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;
            _newDocumentWizardTaxonomyService = newDocumentWizardTaxonomyService;
            _taxonomyEntryPointViewModelValidator = taxonomyEntryPointViewModelValidator;

            _currentValidator = _taxonomyEntryPointViewModelValidator;

            AttachHandlers();
        }

        /// <summary>
        /// The licensed root is fetched lazily on first use and then cached in the field. Only the
        /// locked-mode id lookups need it.
        /// </summary>
        private Data.TaxonomySelectorItem TaxonomyRoot => _taxonomyRoot ?? (_taxonomyRoot = _newDocumentWizardTaxonomyService.GetLicensedTaxonomyRoot());
        
        public Data.TaxonomySelectorItem SelectedAuthority
        {
            get => _selectedAuthority;
            set
            {
                // The cascade below runs even when the value is unchanged, because SetValue's
                // result is ignored.
                SetValue(ref _selectedAuthority, value, nameof(SelectedAuthority));

                // When selection is unlocked, the authority's default taxonomy is used. If there
                // is no default, or the template id is not found, the first child is used, so the
                // authority needs at least one child at that point.
                SelectedTaxonomy = value == null ? null : TryFindSelectedTaxonomy() ?? SelectedAuthority.Children[0];
                // Rebuilt after SelectedTaxonomy is set, because in locked mode GetTaxonomies
                // reads SelectedTaxonomy.Parent. The property has a private setter that raises
                // nothing, so the change is announced on the next line.
                Taxonomies = new ObservableCollection<Data.TaxonomySelectorItem>(GetTaxonomies());
                OnPropertyChanged(nameof(Taxonomies));
            }
        }
                
        public Data.TaxonomySelectorItem SelectedTaxonomy
        {
            get => _selectedTaxonomy;
            set
            {
                // When SetAndValidateValue returns false, nothing is published and the entry point
                // is left as it was.
                if (!SetAndValidateValue(ref _selectedTaxonomy, value, nameof(SelectedTaxonomy)))
                {
                    return;
                }
                _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Publish(value);
                // Picks the entry point the same way: the template's entry point, then the default
                // or flag match, then the first child.
                SelectedEntryPoint = value == null ? null : TryFindSelectedEntryPoint() ?? SelectedTaxonomy.Children[0];
                // IsTaxonomyEntryPointHidden is computed from _selectedTaxonomy, so it has to be
                // re-announced after every taxonomy change.
                OnPropertyChanged(nameof(IsTaxonomyEntryPointHidden));
            }
        }

        /// <summary>
        /// When this is true, TryFindSelectedEntryPoint matches entry points by the four statement
        /// flags instead of taking the default entry point.
        /// </summary>
        public bool IsTaxonomyEntryPointHidden => _selectedTaxonomy != null && _selectedTaxonomy.HasPrimaryStatements();

        public ObservableCollection<Data.TaxonomySelectorItem> Taxonomies { get; private set; }
        
        public Data.TaxonomySelectorItem SelectedEntryPoint
        {
            get => _selectedEntryPoint;
            set
            {
                if (!SetAndValidateValue(ref _selectedEntryPoint, value, nameof(SelectedEntryPoint)))
                {
                    return;
                }
                _eventAggregator.GetEvent<SelectedEntryPointChangedEvent>().Publish(value);
            }
        }

        public bool IsTaxonomyExtensionImportRequested
        {
            get => _isTaxonomyExtensionImportRequested;
            set
            {
                SetValue(ref _isTaxonomyExtensionImportRequested, value, nameof(IsTaxonomyExtensionImportRequested));
            }
        }

        protected override IValidator GetValidator()
        {
            return _currentValidator;
        }

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Subscribe(OnIsXbrlOutputRequiredChangedEventPublished);
            _eventAggregator.GetEvent<SelectedAuthorityChangedEvent>().Subscribe(OnSelectedAuthorityChangedEventPublished);
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
            _eventAggregator.GetEvent<EntryPointInformationChangedEvent>().Subscribe(OnEntryPointInformationChangedEvent);
            _eventAggregator.GetEvent<TaxonomyExtensionImportRequestedEvent>().Subscribe(OnTaxonomyExtensionImportRequested);
        }

        private void OnIsXbrlOutputRequiredChangedEventPublished(bool isXbrlOutputRequired)
        {
            // A null validator means GetValidator returns null. All properties are then validated
            // again under the new validator.
            _currentValidator = isXbrlOutputRequired ? (IValidator)_taxonomyEntryPointViewModelValidator : null;
            ValidateAllAsync();
        }

        private void OnSelectedAuthorityChangedEventPublished(Data.TaxonomySelectorItem selectedAuthority)
        {
            // Goes through the property so the full taxonomy and entry point cascade runs. A new
            // authority also clears any earlier extension import request.
            SelectedAuthority = selectedAuthority;
            IsTaxonomyExtensionImportRequested = false;
        }

        private void OnTemplateChangedEventPublished(Data.IRatDocument template)
        {
            // The selection is unlocked first, so a null template, or one without an entry point
            // id, leaves selection free.
            _canTaxonomyAndEntryPointBeChanged = true;
            if (template == null || !template.AuthorSettings.EntryPointId.HasValue)
            {
                return;
            }

            // MatchExec assigns only when the id holds a value. The new ids take effect on the
            // next lookup, from the authority or taxonomy setter or from entry point information.
            template.AuthorSettings.TaxonomyId.MatchExec(tsi => _templateTaxonomyId = tsi);
            template.AuthorSettings.EntryPointId.MatchExec(epsi => _templateEntryPointId = epsi);
            _canTaxonomyAndEntryPointBeChanged = false;
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Unsubscribe(OnIsXbrlOutputRequiredChangedEventPublished);
            _eventAggregator.GetEvent<SelectedAuthorityChangedEvent>().Unsubscribe(OnSelectedAuthorityChangedEventPublished);
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
            _eventAggregator.GetEvent<EntryPointInformationChangedEvent>().Unsubscribe(OnEntryPointInformationChangedEvent);
            _eventAggregator.GetEvent<TaxonomyExtensionImportRequestedEvent>().Unsubscribe(OnTaxonomyExtensionImportRequested);

            // A cancelled wizard only detaches the handlers. An accepted one lets the service read
            // the current selections from this object.
            if (!isConfirmed)
            {
                return;
            }
            _newDocumentWizardService.FillTaxonomyEntryPointViewModelData(this);
        }

        private void OnEntryPointInformationChangedEvent(Events.EntryPointInformation information)
        {
            _isStatementOfFinancialPositionCurrentNonCurrent = information.IsStatementOfFinancialPositionCurrentNonCurrent;
            _isProfitOrLossFunction = information.IsProfitOrLossFunction;
            _isOtherComprehensiveIncomeNetOfTax = information.IsOtherComprehensiveIncomeNetOfTax;
            _isStatementOfCashFlowsDirect = information.IsStatementOfCashFlowsDirect;
            // Picks the entry point again under the new flags. In locked mode this still resolves
            // to the template's entry point.
            SelectedEntryPoint = TryFindSelectedEntryPoint();
        }

        private Data.TaxonomySelectorItem TryFindSelectedTaxonomy()
        {
            if (!_canTaxonomyAndEntryPointBeChanged)
            {
                // OrValue turns an id that is not found into null, so the caller falls back to the
                // first child.
                return TaxonomyRoot.TryFindTaxonomySelectorItemById(_templateTaxonomyId).OrValue((Data.TaxonomySelectorItem)null);
            }
            // Returns null when no child is marked as the default taxonomy.
            return SelectedAuthority.Children.FirstOrDefault(c => c.IsDefaultTaxonomy);           
        }

        private IEnumerable<Data.TaxonomySelectorItem> GetTaxonomies()
        {
            // In locked mode the list holds the template taxonomy's siblings, taken from its
            // parent. Otherwise it holds the authority's children, ordered by label. A null
            // parent, such as a null authority, gives an empty list.
            var parent = !_canTaxonomyAndEntryPointBeChanged ? SelectedTaxonomy?.Parent : SelectedAuthority;
            return parent?.Children.OrderBy(ch => ch.Label) ?? Enumerable.Empty<Data.TaxonomySelectorItem>();
        }

        private Data.TaxonomySelectorItem TryFindSelectedEntryPoint()
        {
            if (!_canTaxonomyAndEntryPointBeChanged)
            {
                return TaxonomyRoot.TryFindTaxonomySelectorItemById(_templateEntryPointId).OrValue((Data.TaxonomySelectorItem)null);
            }
            if(!IsTaxonomyEntryPointHidden)
            {
                return SelectedTaxonomy.Children.FirstOrDefault(c => c.IsDefaultEntryPoint);
            }
            else
            {
                // Single throws unless exactly one child matches. For each flag, a child that
                // holds a value must equal the current setting, while a child with no value for
                // that flag still matches. For example, a child with no profit-or-loss value and
                // the other three flags equal to the settings is selected.
                return SelectedTaxonomy.Children.Single(c => c.IsProfitOrLossFunction.MatchResult(_isProfitOrLossFunction.Equals, true) && c.IsOtherComprehensiveIncomeNetOfTax.MatchResult(_isOtherComprehensiveIncomeNetOfTax.Equals, true) && c.IsStatementOfCashFlowsDirect.MatchResult(_isStatementOfCashFlowsDirect.Equals, true) && c.IsStatementOfFinancialPositionCurrentNonCurrent.MatchResult(_isStatementOfFinancialPositionCurrentNonCurrent.Equals, true));
            }

        }

        private void OnTaxonomyExtensionImportRequested(Events.TaxonomyExtensionImportRequestedEventArgs args)
        {
            // This stays true until the next authority change resets it.
            IsTaxonomyExtensionImportRequested = true;
        }
    }
}
