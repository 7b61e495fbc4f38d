/*
 * Represents one OneStream dimension in the single-adaptor configuration: its label, the member
 * cache to pick from, the selected member and how members are displayed. The generic subclass only
 * retypes Dimension for mapped and POV dimensions. Setting SelectedMember revalidates through
 * DimensionViewModelValidator. Changing DisplayItemType pushes the new display mode to each member
 * in the cache.
 */
using FluentValidation;

using Common.ViewModelInfrastructure;

using OneStream.Models;

namespace OneStream.SingleDataAdaptorConfiguration
{
    public abstract class DimensionViewModel<T> : DimensionViewModel
        where T : OneStreamDimension
    {
        protected DimensionViewModel(T dimension, string label, OneStreamMemberCache memberHierarchy)
            : base(dimension, label, memberHierarchy)
        {
        }

        /// <summary>
        /// The cast holds because the only constructor takes a T.
        /// </summary>
        public new T Dimension => (T)base.Dimension;
    }

    public class DimensionViewModel : ValidatableViewModel
    {
        private MemberViewModel _selectedMember;
        private MemberSelectorDisplayItemType _displayItemType;

        public DimensionViewModel(OneStreamDimension dimension, string label, OneStreamMemberCache memberHierarchy)
        {
            Dimension = dimension;
            Label = label;
            MemberHierarchy = memberHierarchy;
            // Goes through the setter, so the cache's members are updated unless this value equals
            // the enum's default, which the field already holds.
            DisplayItemType = MemberSelectorDisplayItemType.ShowNameAndDescription;
        }

        /// <summary>
        /// False when no member is selected.
        /// </summary>
        public bool IsMapped => SelectedMember != null && SelectedMember.IsMapped;

        public OneStreamDimension Dimension { get; }

        public string Label { get; }

        public OneStreamMemberCache MemberHierarchy { get; }

        public MemberViewModel SelectedMember
        {
            get => _selectedMember;
            set => SetAndValidateValue(ref _selectedMember, value);
        }

        public MemberSelectorDisplayItemType DisplayItemType
        {
            get => _displayItemType;
            set
            {
                // Only a real change walks the member cache.
                if (SetValue(ref _displayItemType, value))
                {
                    foreach (MemberViewModel member in MemberHierarchy)
                    {
                        member.CustomDisplayItemsType = value;
                    }
                }
            }
        }

        protected override IValidator GetValidator() => new DimensionViewModelValidator();

        public new void ValidateAllAsync() => base.ValidateAllAsync();
    }
}
