/*
 * Builds display text from a formula linkbase result's trimmed Description and
 * TaxonomyErrorMessage. Each message goes through one anchored regex that splits an optional known
 * header from the body, rewrites the header through a callback and keeps the body. With only one
 * message, a missing header stays missing. With both messages, each gets a default header and the
 * two are joined by a blank line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Extensions;
using Validation.FormulaLinkbase.Contracts;
using Validation.Properties;

namespace Validation
{
    internal sealed class EnrichedTaxonomyMessageResolver : IEnrichedTaxonomyMessageResolver
    {
        private static readonly IReadOnlyCollection<string> ValidationMessageHeaders = new[] { Resources.TaxonomyLabelMessage, Resources.TaxonomyErrorMessage, Resources.TaxonomyWarningMessage }.ToReadOnly();

        /// <summary>
        /// The header group is optional and case-insensitive, so text that starts with any of the
        /// three resource headers has it captured, and other text gets an empty header. Because .
        /// excludes line breaks and the pattern is anchored at both ends, a message with an inner
        /// line break does not match and comes back unchanged.
        /// </summary>
        private static readonly Regex ValidationMessageRegex = new Regex(@"^(?<header>(" + string.Join("|", ValidationMessageHeaders) + @")?)(?<body>.+)$",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public string CreateEnrichedTaxonomyMessages(Validation.FormulaLinkbase.Contracts.ValidationResult validationResult)
        {
            var label = validationResult.Description?.Trim();
            var error = validationResult.TaxonomyErrorMessage?.Trim();

            if (!string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(error))
            {
                return CreateEnrichedTaxonomyMessages(label, error, validationResult.Severity);
            }

            if (!string.IsNullOrEmpty(label))
            {
                return CreateMessage(label, h => GetLabelHeader(h, false));
            }

            // Neither message is present (null, empty or whitespace only before Trim), so the
            // result is an empty string.
            if (string.IsNullOrEmpty(error))
            {
                return string.Empty;
            }

            return CreateMessage(error, m => GetErrorHeader(m, validationResult.Severity, false));
        }

        private static string CreateEnrichedTaxonomyMessages(string label, string error, Severity severity)
        {
            var labelMessage = CreateMessage(label, h => GetLabelHeader(h, true));
            var errorMessage = CreateMessage(error, h => GetErrorHeader(h, severity, true));

            return labelMessage + Environment.NewLine + Environment.NewLine + errorMessage;
        }

        private static string CreateMessage(string rawMessage, Func<string, string> getHeader)
        {
            // Being anchored to the whole string, the regex matches at most once, so getHeader
            // runs once per message.
            return ValidationMessageRegex.Replace(rawMessage, m => getHeader(m.Groups["header"].Value) + m.Groups["body"].Value);
        }

        private static string GetLabelHeader(string header, bool shouldUseDefaultNonEmptyHeader)
        {
            if (!string.IsNullOrWhiteSpace(header))
            {
                // A header that matched case-insensitively, for example in upper case, is
                // lowercased and then passed through CapitalizeFirstChar.
                return header.ToLower().CapitalizeFirstChar();
            }

            if (!shouldUseDefaultNonEmptyHeader)
            {
                return string.Empty;
            }

            return Resources.TaxonomyLabelMessage;
        }

        private static string GetErrorHeader(string header, Severity severity, bool shouldUseDefaultNonEmptyHeader)
        {
            if (!string.IsNullOrWhiteSpace(header))
            {
                return header.ToLower().CapitalizeFirstChar();
            }

            if (!shouldUseDefaultNonEmptyHeader)
            {
                return string.Empty;
            }

            // A missing error header defaults to the error header only for Severity.Error, and
            // every other severity gets the warning header.
            return severity != Severity.Error ? Resources.TaxonomyWarningMessage : Resources.TaxonomyErrorMessage;
        }
    }
}
