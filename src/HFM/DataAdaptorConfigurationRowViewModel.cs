/*
 * Represents one custom-dimension row of a data adaptor configuration: the selected member is
 * taken from CustomMembersCollection and checked against the parent's selected account. Setting
 * SelectedCustomMember first recomputes a cached account-validity flag through the parent's
 * connection. It then runs validation, which reads that flag, and finally asks the parent to
 * refresh cell data. SetTopCustomMember picks a default member by turning the account's top member
 * id into a path and looking that path up in the collection. Changing MemberDisplayType pushes the
 * new mode onto every item in the collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common.ViewModelInfrastructure;
using EnsureThat;
using FluentValidation;
using HFM.Data;
using HFM.Helpers;
using static HFM.Helpers.Enums;
using HFM.Properties;

namespace HFM
{
    public class DataAdaptorConfigurationRowViewModel : ValidatableViewModel
    {
        private readonly DataAdaptorConfigurationViewModel _parent;

        /// <summary>
        /// Cached result of ValidateSelectedCustomMember. The validator's BeValid rule reads only
        /// this field, so it must be refreshed before any validation runs.
        /// </summary>
        private bool _isSelectedMemberValidForParticularAccount;

        private CustomHFMMetadataCacheItem _selectedCustomMember;

        protected sealed override IValidator GetValidator()
        {
            return new DataAdaptorConfigurationRowViewModelValidator();

        }

        private HFMMemberSelectorControlDisplayItemsTypeEnum _memberDisplayType = HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;

        /// <summary>
        /// Declared as object, but UpdateMemberDisplayTypes and SetTopCustomMember cast each entry
        /// to CustomHFMMetadataCacheItem, so an entry of any other type throws InvalidCastException
        /// when they enumerate.
        /// </summary>
        public ObservableCollection<object> CustomMembersCollection { get; } = new ObservableCollection<object>();

        public DataAdaptorConfigurationRowViewModel(DataAdaptorConfigurationViewModel parent)
        {
            Ensure.That(parent, "parent").IsNotNull();

            _parent = parent;
        }

        public bool IsValid
        {
            // Row validity takes account only of errors recorded for SelectedCustomMember.
            get { return base.IsValid(nameof(SelectedCustomMember)); }
        }

        public string DimensionName { get; set; }

        public string DimensionUniqName { get; set; }

        public CustomHFMMetadataCacheItem SelectedCustomMember
        {
            get { return _selectedCustomMember; }
            set
            {
                // SetValue returns false when the value is unchanged, so assigning the same member
                // again skips validation and the parent's cell-data refresh.
                if (!SetValue(ref _selectedCustomMember, value, nameof(SelectedCustomMember)))
                {
                    return;
                }
                // The order matters here: the flag computed in this call is what BeValid checks in
                // the validation started on the next line.
                ValidateSelectedCustomMember();
                ValidateAsync(nameof(SelectedCustomMember));

                _parent.GetHFMCellData();
            }
        }

        public HFMMemberSelectorControlDisplayItemsTypeEnum MemberDisplayType
        {
            get { return _memberDisplayType; }
            set
            {
                if (!SetValue(ref _memberDisplayType, value, nameof(MemberDisplayType)))
                {
                    return;
                }
                UpdateMemberDisplayTypes();
            }
        }

        private void ValidateSelectedCustomMember()
        {
            // The connection is queried only when the connection, the member and the account are
            // all present and neither id is -1; otherwise the flag becomes false.
            if (_parent.ConnectionToPass != null && SelectedCustomMember != null
                && _parent.SelectedAccountItem != null
                && _parent.SelectedAccountItem.AccountCacheItem.Id != -1
                && SelectedCustomMember.MetadataCacheItem.Id != -1)
            {
                int accountID = _parent.SelectedAccountItem.AccountCacheItem.Id;
                MetaDataItem member = SelectedCustomMember.MetadataCacheItem;
                var selectedPath = new HfmPovInfo(member.Id, member.Label);
                _isSelectedMemberValidForParticularAccount = _parent.ConnectionToPass.IsCustomDimensionValidForAccount(accountID,
                    DimensionUniqName, selectedPath);
            }
            else
            {
                _isSelectedMemberValidForParticularAccount = false;
            }
        }

        private void UpdateMemberDisplayTypes()
        {
            foreach (CustomHFMMetadataCacheItem item in CustomMembersCollection.Cast<CustomHFMMetadataCacheItem>())
            {
                item.CustomDisplayItemsType = MemberDisplayType;
            }
        }

        internal void SetTopCustomMember()
        {
            if (_parent.ConnectionToPass != null)
            {
                int customDimensionID = _parent.ConnectionToPass.GetCustomDimensionID(DimensionUniqName);
                HFMCustomItemType customDimensionItemType = _parent.ConnectionToPass.GetCustomDimensionItemType(DimensionUniqName);

                int topCustomDimensionMemberId = _parent.SelectedAccountItem.GetTopCustomMemberId(customDimensionID, DimensionName, customDimensionItemType);

                string singlePathItem = _parent.ConnectionToPass.GetFirstValidPathForItemByIdForCustomDimensions(topCustomDimensionMemberId, DimensionUniqName);

                // A null or empty path leaves the current selection as it is; only a missing
                // connection clears it.
                if (!string.IsNullOrEmpty(singlePathItem))
                {
                    // Assigning through the property rather than the field runs validation and
                    // triggers the parent's cell-data refresh.
                    this.SelectedCustomMember = _parent.ConnectionToPass.GetMetaDataCacheItemFromTree(singlePathItem, CustomMembersCollection.Cast<CustomHFMMetadataCacheItem>(), HFMDimensionType.Custom, (DimensionUniqName));
                }
            }
            else
            {
                this.SelectedCustomMember = null;
            }
        }

        #region nested type: DataAdaptorConfigurationRowViewModelValidator

        private class DataAdaptorConfigurationRowViewModelValidator : AbstractValidator<DataAdaptorConfigurationRowViewModel>
        {
            public DataAdaptorConfigurationRowViewModelValidator()
            {
                // BeSelected fails for a null member, a null cache item or a blank label and
                // reports the resource message; BeValid reports the default message.
                RuleFor(vm => vm.SelectedCustomMember)
                    .Must(BeSelected).WithMessage(Resources.HFMDataAdaptorConfigurationViewModelSelectedCustomItemEmptyMessage)
                    .Must(BeValid);
            }

            private static bool BeSelected(DataAdaptorConfigurationRowViewModel vm, CustomHFMMetadataCacheItem selectedMember)
            {
                return !string.IsNullOrWhiteSpace(selectedMember?.MetadataCacheItem?.Label);
            }

            private static bool BeValid(DataAdaptorConfigurationRowViewModel vm, CustomHFMMetadataCacheItem selectedMember)
            {
                // Both the cached account check and a member id other than -1 are required, so a
                // placeholder member with id -1 fails this rule even if the flag is set.
                return vm._isSelectedMemberValidForParticularAccount && selectedMember.MetadataCacheItem.Id != -1;
            }
        }
        #endregion
    }
}
