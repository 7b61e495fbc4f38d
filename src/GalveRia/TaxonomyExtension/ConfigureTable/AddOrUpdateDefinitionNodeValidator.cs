/*
 * Checks the label typed for a definition node: it must be non-empty and contain a letter, and,
 * unless an English label is filled in, it must turn into a member name that is new to the
 * taxonomy. Names are built from the label plus the suffix, in the taxonomy's language, and each
 * candidate is checked twice, once with the "ifrs-full" prefix and once with the document's
 * extension prefix, so a clash under either prefix fails.
 */
using System;
using System.Linq;
using FluentValidation;
using Common.Helpers;
using Data;
using GalveRia.Properties;

namespace GalveRia.TaxonomyExtension.ConfigureTable
{
    internal sealed class AddOrUpdateDefinitionNodeValidator : AbstractValidator<AddOrUpdateDefinitionNodeControlViewModel>
    {
		private readonly string _nameSuffix;
        private readonly string _extensionPrefix;
        private readonly ApplicationTaxonomy _taxonomy;

        public AddOrUpdateDefinitionNodeValidator(string nameSuffix, string extensionPrefix, ApplicationTaxonomy taxonomy)
        {
			_nameSuffix = nameSuffix;
            _extensionPrefix = extensionPrefix;
            _taxonomy = taxonomy;

			RuleFor(vm => vm.Label)
				.NotEmpty().WithMessage(Resources.AddOrUpdateDefinitionNodeValidatorEmptyLabelErrorMessage)
				.Must(MakeSense).WithMessage(Resources.AddOrUpdateDefinitionNodeValidatorUninformativeLabelErrorMessage)
				.Must(BeUnique).WithMessage(Resources.AddOrUpdateDefinitionNodeValidatorNonUniqueLabelErrorMessage);
		}

		/// <summary>
		/// Also called by the English-label view model; true only when neither prefixed name is
		/// taken yet.
		/// </summary>
		public bool IsUniqueMemberLabel(string label)
		{
			var completeLabel = DefinitionNodeDisplayLabelHelper.AddSuffixIfNeeded(label, _nameSuffix);
			return _taxonomy.IsUniqueMemberName(CreateNameFromLabel(completeLabel, "ifrs-full"))
				&& _taxonomy.IsUniqueMemberName(CreateNameFromLabel(completeLabel, _extensionPrefix));
		}

        private static bool MakeSense(string label)
        {
            // For example "123" or "--" fails because no character is a letter, while "Q1" passes.
            return !string.IsNullOrWhiteSpace(label) && !label.Count(char.IsLetter).Equals(0);
        }

		private bool BeUnique(AddOrUpdateDefinitionNodeControlViewModel vm, string label)
		{
			// When an English label is filled in, that label is the one checked for uniqueness, so
			// this label is accepted without the name lookup.
			return !string.IsNullOrWhiteSpace(label) && (!string.IsNullOrWhiteSpace(vm.LabelInEnglishControlViewModel.LabelInEnglish) || IsUniqueMemberLabel(label));
		}

		private string CreateNameFromLabel(string label, string prefix)
		{
			return TaxonomyElementNameHelper.CreateNameFromLabel(label, prefix, _taxonomy.Language);
		}
    }
}
