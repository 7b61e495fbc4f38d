/*
 * Holds the default member chosen for one point-of-view dimension, together with the dimension,
 * its label and its member hierarchy. Assigning SelectedMember runs validation through
 * PovViewModelValidator. Changing DisplayItemType pushes the new display mode onto every member of
 * the hierarchy.
 */
using FluentValidation;
using Common.ViewModelInfrastructure;
using OneStream.Models;
using OneStream.SingleDataAdaptorConfiguration;

namespace OneStream.SetPovDefaults
{
    public sealed class PovViewModel : ValidatableViewModel
    {
        private MemberViewModel _selectedMember;
        private MemberSelectorDisplayItemType _displayItemType;

        public PovViewModel(PovOneStreamDimension dimension, string label, OneStreamMemberCache memberHierarchy)
        {
            Dimension = dimension;
            Label = label;
            MemberHierarchy = memberHierarchy;
        }

        public PovOneStreamDimension Dimension { get; }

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
                // SetValue's result decides whether the loop runs, so the members are rewritten
                // only when it reports the assignment as a change.
                if (SetValue(ref _displayItemType, value))
                {
                    foreach (var member in MemberHierarchy)
                    {
                        member.CustomDisplayItemsType = value;
                    }
                }
            }
        }

        protected override IValidator GetValidator()
        {
            return new PovViewModelValidator();
        }
    }
}
