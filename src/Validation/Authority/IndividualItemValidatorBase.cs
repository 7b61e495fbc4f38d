/*
 * Base for validators that judge each item on its own: ValidateImpl calls ValidateItem once per
 * item and returns the results in order.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Services.Contracts.Validation;

namespace Validation.Authority
{
	internal abstract class IndividualItemValidatorBase : AuthorityValidatorBase
	{
		protected IndividualItemValidatorBase(IAuthorityValidationRule rule, IValidationService validationService) : base(rule, validationService)
		{
		}

		internal abstract AuthorityValidationResult ValidateItem(object item, IRatDocument document);

		protected override IEnumerable<AuthorityValidationResult> ValidateImpl(IEnumerable<object> items, IRatDocument document)
		{
			var res = items
				.Select(data => ValidateItem(data, document))
				.ToList();

			// An empty input gives one Skipped result, so callers never get an empty sequence.
			return res.Any() ? res : new[] { AuthorityValidationResult.Skipped };
		}
	}
}
