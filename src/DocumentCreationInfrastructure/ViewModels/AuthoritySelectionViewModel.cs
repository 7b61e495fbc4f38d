using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using DocumentCreationInfrastructure.Validators;
using FluentValidation;
using SuccincT.Options;

namespace DocumentCreationInfrastructure.ViewModels
{
    public class AuthoritySelectionViewModel : ValidatableViewModel, IAuthoritySelectionViewModel
    {
        private bool _isEditable = true;

        private TaxonomySelectorItem _selectedAuthority;
        private TaxonomySelectorItem _selectedJurisdiction;
        private TaxonomySelectorItem _taxonomyRoot;

        /// <summary>
        ///     Initializes the specified taxonomy root.
        /// </summary>
        /// <param name="taxonomyRoot">The taxonomy root.</param>
        /// <param name="isEditable">if set to <c>true</c> [is editable].</param>
        /// <param name="authoritySettings">The author settings.</param>
        public void Initialize(TaxonomySelectorItem taxonomyRoot, bool isEditable = true, IAuthorSettings authoritySettings = null)
        {
            IsEditable = isEditable;
            TaxonomyRoot = taxonomyRoot;

            if (authoritySettings is null)
                return;

            InitializeAuthoritySettings(authoritySettings);

            ValidateAllAsync();
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="AuthoritySelectionViewModel" /> is editable.
        /// </summary>
        /// <value><c>true</c> if editable; otherwise, <c>false</c>.</value>
        public bool IsEditable
        {
            get => _isEditable;
            set => this.SetValue(ref _isEditable, value);
        }

        /// <summary>
        ///     Gets or sets the taxonomy root.
        /// </summary>
        /// <value>The taxonomy root.</value>
        public TaxonomySelectorItem TaxonomyRoot
        {
            get => _taxonomyRoot;
            set
            {
                SetValue(ref _taxonomyRoot, value);
                // Setting the root always replaces the jurisdiction, so a new root drops any
                // earlier choice and falls back to the user's region or the first child.
                SelectedJurisdiction = value is null ? null : GetJurisdictionForCurrentGeographicalRegion();
            }
        }

        /// <summary>
        ///     Gets or sets the selected jurisdiction.
        /// </summary>
        /// <value>The selected jurisdiction.</value>
        public TaxonomySelectorItem SelectedJurisdiction
        {
            get => _selectedJurisdiction;
            set
            {
                // Reference equality guard: reassigning the same jurisdiction must not reset an
                // authority the user already picked.
                if (value == _selectedJurisdiction)
                    return;

                _selectedJurisdiction = value;
                // Changing jurisdiction resets the authority to its first child, or null when the
                // jurisdiction has no children, so the authority always belongs to the selected
                // jurisdiction.
                SelectedAuthority = value is null ? null : value.Children.FirstOrDefault();

                OnPropertyChanged();
                ValidateAsync(nameof(SelectedJurisdiction));
            }
        }

        /// <summary>
        ///     Gets or sets the selected authority.
        /// </summary>
        /// <value>The selected authority.</value>
        public TaxonomySelectorItem SelectedAuthority
        {
            get => _selectedAuthority;
            set => SetSelectedAuthority(value);
        }

        /// <summary>
        ///     Get the validator.
        /// </summary>
        /// <returns></returns>
        protected override IValidator GetValidator() => new AuthorityViewModelValidator();

        /// <summary>
        ///     Initializes the author settings.
        /// </summary>
        /// <param name="authoritySettings"></param>
        protected void InitializeAuthoritySettings(IAuthorSettings authoritySettings)
        {
            // Jurisdiction must be set before the authority, because TryGetAuthority searches the
            // children of the selected jurisdiction.
            authoritySettings.DefaultJurisdiction.MatchExec(
                j => SelectedJurisdiction = TryGetJurisdiction(j),
                () => SelectedJurisdiction = GetJurisdictionForCurrentGeographicalRegion() );

            // With no default authority, the first child chosen by the jurisdiction setter stays
            // selected.
            authoritySettings.DefaultAuthority.MatchExec( a => SelectedAuthority = TryGetAuthority(a) );
        }

        /// <summary>
        ///     Gets the jurisdiction for the current geographical region.
        /// </summary>
        /// <returns>The matching jurisdiction, or the first one if none matches.</returns>
        protected TaxonomySelectorItem GetJurisdictionForCurrentGeographicalRegion()
        {
            var currentRegion = RegionInfo.CurrentRegion;

            // Matches against the region's English name, for example "Belgium"; when no child
            // label or id matches, TryGetJurisdiction falls back to the first child.
            return TryGetJurisdiction(currentRegion.EnglishName);
        }

        /// <summary>
        ///     Sets the selected authority.
        /// </summary>
        /// <param name="value">The value.</param>
        protected virtual void SetSelectedAuthority(TaxonomySelectorItem value)
        {
            // No equality check here, so every assignment raises change notification, revalidates
            // and, in derived classes, reruns their side effects.
            _selectedAuthority = value;

            OnPropertyChanged(nameof(SelectedAuthority));
            ValidateAsync(nameof(SelectedAuthority));
        }

        /// <summary>
        ///     Tries to the get a jurisdiction by identifier.
        /// </summary>
        /// <param name="jurisdictionIdentifier">The jurisdiction identifier.</param>
        /// <returns></returns>
        private TaxonomySelectorItem TryGetJurisdiction(string jurisdictionIdentifier)
        {
            var jurisdiction = TryFindJurisdiction(jurisdictionIdentifier);

            // Returns null only when the root is null or has no children.
            return jurisdiction ?? TaxonomyRoot?.Children.FirstOrDefault();
        }

        /// <summary>
        ///     Tries the find jurisdiction by identifier.
        /// </summary>
        /// <param name="jurisdictionIdentifier">The jurisdiction identifier.</param>
        /// <returns></returns>
        private TaxonomySelectorItem TryFindJurisdiction(string jurisdictionIdentifier)
            => TaxonomyRoot?.Children
                .FirstOrDefault(j => j.Label == jurisdictionIdentifier || j.UniqueId == jurisdictionIdentifier);

        /// <summary>
        ///     Tries the get authority by identifier.
        /// </summary>
        /// <param name="authorityIdentifier">The authority identifier.</param>
        /// <returns></returns>
        private TaxonomySelectorItem TryGetAuthority(string authorityIdentifier)
        {
            var authority = TryFindAuthority(authorityIdentifier);

            // Returns null only when no jurisdiction is selected or it has no children.
            return authority ?? SelectedJurisdiction?.Children.FirstOrDefault();
        }

        /// <summary>
        ///     Tries the find authority by identifier.
        /// </summary>
        /// <param name="authorityIdentifier">The authority identifier.</param>
        /// <returns></returns>
        private TaxonomySelectorItem TryFindAuthority(string authorityIdentifier)
            => SelectedJurisdiction?.Children
                .FirstOrDefault(a => a.Label == authorityIdentifier || a.UniqueId == authorityIdentifier);
    }
}
