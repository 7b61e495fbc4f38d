/*
 * One row of an adaptor configuration, tied to a parent configuration view model, holding a
 * dimension's chosen custom member and its candidate members. Changing the selection recomputes an
 * account-validity flag, runs FluentValidation on the selection and asks the parent to reload cell
 * data. Changing the display type pushes the new type to every candidate item. The nested
 * validator requires a member with a non-blank label and reads the flag, so the flag must be
 * computed before validation runs.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common.ViewModelInfrastructure;
using EnsureThat;
using FluentValidation;
using NetSuite.Data;
using NetSuite.Helpers;

namespace NetSuite
{
    /// <summary>
    ///     Represents row objects, which used for building path predication.
    /// </summary>
    public sealed class DataAdaptorConfigurationRowViewModel : ValidatableViewModel
    {
        #region Fields

        /// <summary>
        /// Supplies the connection and selected account used for validity and for choosing the top
        /// member, and receives cell-data reload requests.
        /// </summary>
        private readonly NetSuiteDataAdaptorConfigurationViewModel _parent;
        /// <summary>
        /// Written only by ValidateSelectedCustomMember and read only by the validator's BeValid.
        /// </summary>
        private bool _isSelectedMemberValidForParticularAccount;
        private MemberSelectorDisplayItemType _memberDisplayType = MemberSelectorDisplayItemType.ShowNameAndDescription;

        private CustomNetSuiteMetadataCacheItem _selectedCustomMember;
        #endregion

        #region Constructor

        public DataAdaptorConfigurationRowViewModel(NetSuiteDataAdaptorConfigurationViewModel parent)
        {
            Ensure.That(parent, nameof(parent)).IsNotNull();
            _parent = parent;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Reports validation state for the SelectedCustomMember property alone.
        /// </summary>
        public bool IsValid
        {
            get { return base.IsValid(nameof(SelectedCustomMember)); }
        }

        public string DimensionName { get; set; }
        public string DimensionUniqName { get; set; }

        public CustomNetSuiteMetadataCacheItem SelectedCustomMember
        {
            get
            {
                return _selectedCustomMember;
            }
            set
            {
                // SetValue returns false for an unchanged value, which skips validation and the
                // parent reload.
                if (!SetValue(ref _selectedCustomMember, value))
                {
                    return;
                }

                // Must run before ValidateAsync, because the BeValid rule reads the flag this call
                // sets.
                ValidateSelectedCustomMember();
                ValidateAsync(nameof(SelectedCustomMember));

                // Every accepted change triggers a parent reload, including a change to null.
                _parent.GetNetSuiteCellDataAsync();
            }
        }

        /// <summary>
        /// Although typed as object, every item must be a CustomNetSuiteMetadataCacheItem, because
        /// UpdateMemberDisplayTypes casts each one.
        /// </summary>
        public ObservableCollection<object> CustomMembersCollection { get; } = new ObservableCollection<object>();

        public MemberSelectorDisplayItemType MemberDisplayType
        {
            get
            {
                return _memberDisplayType;
            }
            set
            {
                if (!SetValue(ref _memberDisplayType, value))
                {
                    return;
                }

                UpdateMemberDisplayTypes();
            }
        }
        #endregion

        #region Private Methods

        private void ValidateSelectedCustomMember()
        {
            // The flag is true only with a connection, a selected member and a selected account
            // whose Id is not -1; for example, an account Id of -1 yields false even when a member
            // is selected.
            if (_parent.ConnectionToPass != null && SelectedCustomMember != null && _parent.SelectedAccountItem != null && _parent.SelectedAccountItem.AccountCacheItem.Id != -1)
            {
                var metaDataItem = SelectedCustomMember.MetadataCacheItem;
                new NetSuitePovInfo(metaDataItem.Id, metaDataItem.Label);
                _isSelectedMemberValidForParticularAccount = true;
                return;
            }

            _isSelectedMemberValidForParticularAccount = false;
        }

        private void UpdateMemberDisplayTypes()
        {
            // Cast throws InvalidCastException on the first item of another type.
            foreach (var item in CustomMembersCollection.Cast<CustomNetSuiteMetadataCacheItem>())
            {
                item.CustomDisplayItemsType = MemberDisplayType;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Picks the first candidate of the right type, or null when there is no connection, no
        /// account or no such item. The assignment goes through the setter, so it validates and
        /// reloads unless the value is unchanged.
        /// </summary>
        internal void SetTopCustomMember()
        {
            SelectedCustomMember = _parent.ConnectionToPass != null && _parent.SelectedAccountItem != null
                ? CustomMembersCollection.OfType<CustomNetSuiteMetadataCacheItem>().FirstOrDefault()
                : null;
        }
        protected sealed override IValidator GetValidator()
        {
            // A new validator instance is created on each call.
            return new DataAdaptorConfigurationRowViewModelValidator();
        }
        #endregion

        #region Nested type: DataAdaptorConfigurationRowViewModelValidator

        private class DataAdaptorConfigurationRowViewModelValidator : AbstractValidator<DataAdaptorConfigurationRowViewModel>
        {
            #region Constructors

            public DataAdaptorConfigurationRowViewModelValidator()
            {
                // BeSelected carries the empty-selection message; BeValid adds no message of its
                // own.
                RuleFor(vm => vm.SelectedCustomMember)
                    .Must(BeSelected).WithMessage(Properties.Resources.NetSuiteDataAdaptorConfigurationViewModelSelectedCustomItemEmptyMessage)
                    .Must(BeValid);
            }

            #endregion

            #region Private Methods

            private static bool BeSelected(DataAdaptorConfigurationRowViewModel vm, CustomNetSuiteMetadataCacheItem selectedMember)
            {
                // A null member, a null MetadataCacheItem or a blank label all fail.
                return !string.IsNullOrWhiteSpace(selectedMember?.MetadataCacheItem?.Label);
            }

            private static bool BeValid(DataAdaptorConfigurationRowViewModel vm, CustomNetSuiteMetadataCacheItem selectedMember)
            {
                // Ignores selectedMember and relies on the flag computed when the selection was
                // set.
                return vm._isSelectedMemberValidForParticularAccount;
            }

            #endregion
        }

        #endregion
    }
}
