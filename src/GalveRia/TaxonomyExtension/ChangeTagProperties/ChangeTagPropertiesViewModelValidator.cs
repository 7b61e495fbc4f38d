/*
 * Validates the tag-properties view model with FluentValidation. The label must be non-empty,
 * contain a letter and be unique as a display label. It must also be unique as an element name
 * when no English label is given. A balance type and a period type must be chosen. Every rule runs
 * only while node-property editing is enabled. Uniqueness is checked across the whole taxonomy in
 * Add mode and within the node's section otherwise; a label equal to the node's current one,
 * ignoring case, is accepted.
 */
namespace GalveRia.TaxonomyExtension.ChangeTagProperties
{
    using System;
    using System.Linq;
    using FluentValidation;
    using Properties;
    using TaxonomyData.Enums;

    internal sealed class ChangeTagPropertiesViewModelValidator : AbstractValidator<ChangeTagPropertiesViewModel>
    {
        public ChangeTagPropertiesViewModelValidator()
        {
            // The trailing When gates every validator chained on Label, not just the last one, so
            // no label rule fires while editing is disabled.
            RuleFor(vm => vm.Label)
               .NotEmpty().WithMessage(Resources.ChangeTagPropertiesViewModelValidatorEmptyLabelErrorMessage)
               .Must(MakeSense).WithMessage(Resources.ChangeTagPropertiesViewModelValidatorUninformativeLabelErrorMessage)
               .Must(BeUniqueLabel).WithMessage(Resources.ChangeTagPropertiesViewModelValidatorNonUniqueLabelErrorMessage)
               .Must(BeUniqueName).WithMessage(Resources.ChangeTagPropertiesViewModelValidatorNonUniqueNameErrorMessage)
               .When(ShouldValidate);

            RuleFor(vm => vm.SelectedBalanceType)
               .NotNull().WithMessage(Resources.ChangeTagPropertiesViewModelValidatorEmptyBalanceErrorMessage)
               .When(ShouldValidate);

            RuleFor(vm => vm.SelectedPeriodType)
               .NotNull().WithMessage(Resources.ChangeTagPropertiesViewModelValidatorEmptyPeriodErrorMessage)
               .When(ShouldValidate);
        }

        /// <summary>
        /// In Add mode the name must be unique in the whole taxonomy. Otherwise an unchanged label,
        /// compared case-insensitively, passes without a lookup, and a changed one is checked only
        /// within the node's section.
        /// </summary>
        public bool IsUniqueNodeName(DisplayMode mode, Data.ApplicationTaxonomy taxonomy, TaxonomyData.TaxonomyNode node, string nodeLabel, string vmLabel, string nodeName)
        {
            return mode == DisplayMode.Add
               ? taxonomy.IsElementNameUnique(nodeName)
               : string.Equals(nodeLabel, vmLabel, StringComparison.OrdinalIgnoreCase) ||
                 taxonomy.IsElementNameUniqueInSection(node.GetSectionNode().Id, nodeName);
        }

        /// <summary>
        /// Examples: null or "  " fails, "123" fails, "A1" passes.
        /// </summary>
        private static bool MakeSense(string label)
        {
            // Label is considered not sensible if it has less than 1 alphabetic character.
            return !string.IsNullOrWhiteSpace(label) && label.Count(char.IsLetter) >= 1;
        }

        private static bool BeUniqueLabel(ChangeTagPropertiesViewModel vm, string label)
        {
            // The trimmed text is used for lookups, but the unchanged-label shortcut compares the
            // untrimmed text, so "Cash " against "Cash" falls through to the section lookup.
            string trimmedLabel = label?.Trim();

            return vm.DisplayMode == DisplayMode.Add
               ? vm.Taxonomy.IsDisplayLabelUnique(trimmedLabel)
               : string.Equals(vm.TaxonomyNode.DisplayLabel, label, StringComparison.OrdinalIgnoreCase) ||
                 vm.Taxonomy.IsDisplayLabelUniqueInSection(vm.TaxonomyNode.GetSectionNode().Id, trimmedLabel);
        }

        /// <summary>
        /// The element-name check is made only when the English label is blank; otherwise this rule
        /// passes. The trimmed Name is the candidate, and the label decides whether the
        /// unchanged-label shortcut applies.
        /// </summary>
        private bool BeUniqueName(ChangeTagPropertiesViewModel vm, string label)
        {
            if (String.IsNullOrWhiteSpace(vm.LabelInEnglishControlViewModel.LabelInEnglish))
            {
                return IsUniqueNodeName(vm.DisplayMode, vm.Taxonomy, vm.TaxonomyNode, vm.TaxonomyNode.DisplayLabel, label, vm.Name?.Trim());
            }

            return true;
        }

        /// <summary>
        /// Shared gate for all three rules; the create-tag dialog sets this flag when it enters or
        /// leaves tag-creating mode.
        /// </summary>
        private static bool ShouldValidate(ChangeTagPropertiesViewModel vm)
        {
            return vm.IsEditingTaxonomyNodePropertiesEnabled;
        }
    }
}
