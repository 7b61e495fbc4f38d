/*
 * Base class for authority validators, which check a set of items against one validation rule and
 * produce results. Validate checks its arguments and passes the work to ValidateImpl, which each
 * subclass implements. Pass and fail messages come from the rule first and fall back to text the
 * subclass supplies. Protected helpers look up a tag's anchor data in the document and read a
 * tag's value as a decimal through the validation service.
 */
using EnsureThat;
using Data;
using Data.Extensions;
using Services.Contracts.Validation;
using SuccincT.Options;
using System.Collections.Generic;
using Validation.Properties;
using System;
using Common.Extensions;
using Validation.Authority.Validators;

namespace Validation.Authority
{
	internal abstract class AuthorityValidatorBase : IAuthorityValidator
	{
		private readonly IValidationService _validationService;

		/// <summary>
		/// The rule this validator applies; its message text and Category go into the results.
		/// </summary>
		protected IAuthorityValidationRule Rule;

		protected AuthorityValidatorBase(IAuthorityValidationRule rule, IValidationService validationService)
		{
			Ensure.That(rule, nameof(rule)).IsNotNull();
			Ensure.That(validationService, nameof(validationService)).IsNotNull();

			Rule = rule;
			_validationService = validationService;
		}

		/// <summary>
		/// Null arguments are rejected here, so ValidateImpl can assume items and document are
		/// present.
		/// </summary>
		public IEnumerable<AuthorityValidationResult> Validate(IEnumerable<object> items, IRatDocument document)
		{
			Ensure.That(items, nameof(items)).IsNotNull();
			Ensure.That(document, nameof(document)).IsNotNull();

			return ValidateImpl(items, document);
		}

		protected string GetMessage(bool result)
		{
			return result ?
				GetPassMessage() :
				GetFailMessage();
		}

		/// <summary>
		/// A null or empty rule message means the validator's own default is used, which is an
		/// empty string unless a subclass overrides it.
		/// </summary>
		protected string GetFailMessage()
		{
			return string.IsNullOrEmpty(Rule.FailMessage) ?
				GetValidatorFailMessage() :
				Rule.FailMessage;
		}

		protected string GetPassMessage()
		{
			return string.IsNullOrEmpty(Rule.PassMessage) ?
				GetValidatorPassMessage() :
				Rule.PassMessage;
		}

		protected virtual string GetValidatorPassMessage()
		{
			return string.Empty;
		}

		protected virtual string GetValidatorFailMessage()
		{
			return string.Empty;
		}

		protected string GetAnchorId(IXbrlTag tag)
		{
			return tag.AnchorRef;
		}

		/// <summary>
		/// Finds the anchor by the tag's AnchorRef in document.TagAnchors and returns the data
		/// attached to it.
		/// </summary>
		protected IGenericDataObject GetAnchorData(IXbrlTag tag, IRatDocument document)
		{
			return document.TagAnchors.Find(tag.AnchorRef).Data;
		}

		protected string GetAnchorDataString(IXbrlTag tag, IRatDocument document)
		{
			// The document's DPM flag is passed along, so the same data can read differently in
			// DPM and non-DPM documents.
			return GetAnchorData(tag, document).GetTrimmedValueIfFixedFormat(document.IsDPMDocument);
		}

		protected abstract IEnumerable<AuthorityValidationResult> ValidateImpl(IEnumerable<object> items, IRatDocument document);

		protected Option<decimal> TryGetNumericTagValue(IXbrlTag tag, IGenericDataObject data)
		{
			var actualValue = _validationService.GetXbrlActualValue(data, tag.TaxonomyId, tag.UseReversedSignageConvention, true);
			var stringValue = actualValue as string;
			// An empty string gives None; a null, a non-string value or a non-empty string goes
			// through Convert.ChangeType to decimal.
			return stringValue == null || !String.IsNullOrEmpty(stringValue) ? (decimal)Convert.ChangeType(actualValue, typeof(decimal)) : Option<decimal>.None();
		}

		/// <summary>
		/// Wraps a single passing result carrying the rule's Category in a one-element sequence.
		/// </summary>
		protected IEnumerable<AuthorityValidationResult> CreatePassResult()
		{
			return new AuthorityValidationResult
			{
				Category = Rule.Category,
				Message = GetPassMessage(),
				PassOrFail = true
			}.Yield();
		}
	}
}
