/*
 * Checks that a dimension's selected member can be found in that dimension's hierarchy, failing
 * when none is selected, and picks the error text by whether the dimension is mapped.
 */
using FluentValidation;
using OneStream.Models;

namespace OneStream.SingleDataAdaptorConfiguration
{
    public sealed class DimensionViewModelValidator : AbstractValidator<DimensionViewModel>
    {
        public DimensionViewModelValidator()
        {
            RuleFor(vm => vm.SelectedMember)
                .Must((vm, member) => Exist(vm, member))
                .WithMessage(m => m?.IsMapped == true
                    ? Properties.Resources.SingleDataAdaptorInvalidMappingError
                    : Properties.Resources.SingleDataAdaptorInvalidMemberError);
        }

        private static bool Exist(DimensionViewModel vm, MemberViewModel member)
        {
            // The member lookup is tried first; the Child label may instead match a display label.
            return member != null
                && (vm.MemberHierarchy.TryFindMember(member.MemberInfo.Child) != null
                    || vm.MemberHierarchy.TryGetByDisplayLabel(member.MemberInfo.Child) != null);
        }
    }
}
