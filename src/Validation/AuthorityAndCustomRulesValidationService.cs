/*
 * Runs up to three rule sets over a document and concatenates their results in a fixed order:
 * authority rules, then custom rules, then DPM rules. Authority rules run only when an authority
 * is supplied, custom rules run on every call, and DPM rules run only for DPM documents. Each
 * validator is obtained by calling its factory during the validation call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using SuccincT.Options;
using Validation.Authority;
using Validation.Contracts;
using Validation.Custom;
using Validation.Taxonomy;

namespace Validation
{
    internal sealed class AuthorityAndCustomRulesValidationService : IAuthorityAndCustomRulesValidationService
    {
        private readonly Func<IAuthorityRulesValidator> _authorityValidatorFactory;
        private readonly Func<IDpmRulesValidator> _dpmValidatorFactory;
        private readonly Func<ICustomRulesValidator> _customValidatorFactory;

        public AuthorityAndCustomRulesValidationService(Func<IAuthorityRulesValidator> authorityValidatorFactory,
            Func<IDpmRulesValidator> dpmValidatorFactory,
            Func<ICustomRulesValidator> customValidatorFactory)
        {
            Ensure.That(authorityValidatorFactory, nameof(authorityValidatorFactory)).IsNotNull();
            Ensure.That(dpmValidatorFactory, nameof(dpmValidatorFactory)).IsNotNull();
            Ensure.That(customValidatorFactory, nameof(customValidatorFactory)).IsNotNull();

            _authorityValidatorFactory = authorityValidatorFactory;
            _dpmValidatorFactory = dpmValidatorFactory;
            _customValidatorFactory = customValidatorFactory;
        }

        /// <summary>
        /// tableToValidate is passed as-is to the DPM validator but only as a flag to the authority
        /// validator; progress reaches the DPM validator alone.
        /// </summary>
        public IEnumerable<IValidationResult> ValidateDocument(IRatDocument document,
            Option<ValidationConfigurationDisplayItem> authority, IProgress<ProgressReportData> progress,
            ITableReference tableToValidate = null) => ValidateAuthorityRules(document, authority, tableToValidate)
            .Concat(ValidateCustomRules(document))
            .Concat(ValidateDpmRules(document, tableToValidate, progress));

        private IEnumerable<IValidationResult> ValidateAuthorityRules(IRatDocument document,
            Option<ValidationConfigurationDisplayItem> authority, ITableReference tableToValidate) =>
            authority.MatchResult(a => _authorityValidatorFactory().Validate(document, a, tableToValidate == null),
                Enumerable.Empty<IValidationResult>);

        private IEnumerable<IValidationResult> ValidateCustomRules(IRatDocument document) =>
            _customValidatorFactory().Validate(document);

        private IEnumerable<IValidationResult> ValidateDpmRules(IRatDocument document,
            ITableReference singleTableToValidate, IProgress<ProgressReportData> progress) =>
            document.IsDPMDocument
                ? _dpmValidatorFactory().Validate(document, singleTableToValidate, progress)
                : Enumerable.Empty<IValidationResult>();
    }
}
