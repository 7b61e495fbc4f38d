/*
 * Fills a validation rules repository from an XML rule set. The repository is cleared and the XML
 * is deserialized. The disabled rules, preconditions, parameters and rules are then converted and
 * handed over in one Initialize call. Entry-point data is merged from the entry point matched by
 * "any" and the one matched by the requested id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using SuccincT.Functional;
using SuccincT.Options;
using Validation.FormulaLinkbase.Repositories;
using ValidationRules.Models;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class ValidationRulesLoader
    {
        private readonly IValidationRulesParser _validationRulesParser;


        public ValidationRulesLoader(IValidationRulesParser validationRulesParser)
        {
            _validationRulesParser = validationRulesParser;
        }

        
        public void LoadRepository(string sourceXml, string entryPointId, string languageCode, 
                                   IValidationRulesRepository validationRulesRepository)
        {
            // Clearing comes before the blank-source check, so a blank or whitespace source leaves
            // the repository cleared rather than still holding the previous rule set.
            validationRulesRepository.Clear();

            if (string.IsNullOrWhiteSpace(sourceXml)) return;

            
            var validationSet = XmlFileHelper.Deserialize<ValidationRules.Models.Validation>(sourceXml);

            validationRulesRepository.Initialize(GetDisabledRuleListStringFromEntryPoint(entryPointId, validationSet),
                                                 GetPreconditionsFromEntryPoint(entryPointId, validationSet).Into(ParsePreconditions),
                                                 ParseParameters(validationSet.Parameters),
                                                 _validationRulesParser.ParseValidationRules(validationSet.ValidationRules, languageCode));
        }


        /// <summary>
        /// The merged, sorted ids are joined back into a single list string for the repository.
        /// </summary>
        private static Option<string> GetDisabledRuleListStringFromEntryPoint(string entryPointId, ValidationRules.Models.Validation validationSet) =>
            ValueListHelper.Join(GetDisabledRuleIds(entryPointId, validationSet)).AsStringOption();

        /// <summary>
        /// Reads the lists of the "any" entry point and the requested one and skips those that are
        /// missing. It splits them into ids, removes exact duplicates and sorts ignoring case; for
        /// example, ["R2", "r1"] and ["R2"] give r1, R2.
        /// </summary>
        private static IEnumerable<string> GetDisabledRuleIds(string entryPointId, ValidationRules.Models.Validation validationSet) =>
            new[]
            {
                TryGetDisabledRuleListString("any", validationSet),
                TryGetDisabledRuleListString(entryPointId, validationSet)
            }.Choose().SelectMany(ValueListHelper.Split)
             .Distinct()
             .OrderBy(r => r, StringComparer.OrdinalIgnoreCase);

        private static Option<string> TryGetDisabledRuleListString(string entryPointId,
                                                                   ValidationRules.Models.Validation validationSet) =>
            TryGetEntryPoint(entryPointId, validationSet).MatchResult(ep => ep.DisabledRuleListString.AsStringOption(),
                                                                      Option<string>.None);


        /// <summary>
        /// The "any" preconditions come first, followed by those of the requested entry point; an
        /// entry point that isn't found contributes none.
        /// </summary>
        private static IEnumerable<Precondition> GetPreconditionsFromEntryPoint(string entryPointId,
                                                                                ValidationRules.Models.Validation validationSet) =>
            TryGetPreconditionsFromEntryPoint("any", validationSet).Concat(TryGetPreconditionsFromEntryPoint(entryPointId, validationSet));

        private static IEnumerable<Precondition> TryGetPreconditionsFromEntryPoint(string entryPointId,
                                                                                   ValidationRules.Models.Validation validationSet) =>
            TryGetEntryPoint(entryPointId, validationSet).MatchResult(ep => ep.Preconditions, Enumerable.Empty<Precondition>());


        /// <summary>
        /// Matches by suffix and takes the first hit, so "any" selects the first entry point whose
        /// id ends with it; an empty id matches the first entry point.
        /// </summary>
        private static Option<EntryPoint> TryGetEntryPoint(string entryPointId, ValidationRules.Models.Validation validationSet) => validationSet.EntryPoints.TryFirst(x => x.Id.EndsWith(entryPointId));


        /// <summary>
        /// Each precondition keeps its expression, and its rule id list string is split into
        /// separate ids.
        /// </summary>
        private static IEnumerable<Validation.FormulaLinkbase.Models.Precondition> ParsePreconditions(IEnumerable<Precondition> preconditions) =>
            preconditions.Select(p => new Validation.FormulaLinkbase.Models.Precondition(p.Expression, ValueListHelper.Split(p.RuleIdsListString)));

        private static IEnumerable<Validation.FormulaLinkbase.Models.Parameters.Parameter> ParseParameters(IEnumerable<Parameter> parameters) =>
            parameters.Select(p => new Validation.FormulaLinkbase.Models.Parameters.Parameter(p.Name, p.Expression));
    }
}
