using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using SuccincT.Options;

namespace Data.ExtensionTax
{
    /// <summary>
    /// A section of the extension taxonomy: its code, the core sections it draws on, its labels by
    /// language and the core elements and hypercubes it takes in.
    /// </summary>
    public sealed class SectionContext
    {
        private readonly IReadOnlyCollection<(string labelValue, string lang)> _labels;

        public SectionContext(
            string code,
            IEnumerable<string> coreSectionCodes,
            Option<string> mappedCodeIfProfitOrLossCombined,
            Option<string> codeIfProfitOrLossCombined,
            bool shouldUseIfProfitOrLossCombined,
            IEnumerable<(string labelValue, string lang)> labels,
            IEnumerable<TaxonomyNodeReferenceExt> taxonomyNodeReferences,
            IEnumerable<HypercubeReferenceExt> hypercubeReferences)
        {
            Code = code;
            CoreSectionCodes = coreSectionCodes.ToReadOnly();
            MappedCodeIfProfitOrLossCombined = mappedCodeIfProfitOrLossCombined;
            CodeIfProfitOrLossCombined = codeIfProfitOrLossCombined;
            ShouldUseIfProfitOrLossCombined = shouldUseIfProfitOrLossCombined;
            _labels = labels.ToReadOnly();
            TaxonomyNodeReferences = taxonomyNodeReferences.ToReadOnly();
            HypercubeReferences = hypercubeReferences.ToReadOnly();
        }

        public string Code { get; }

        public IReadOnlyCollection<string> CoreSectionCodes { get; }

        /// <summary>
        /// The section this one is merged into when profit or loss is not disclosed separately.
        /// </summary>
        public Option<string> MappedCodeIfProfitOrLossCombined { get; }

        /// <summary>
        /// The code this section takes when profit or loss is not disclosed separately.
        /// </summary>
        public Option<string> CodeIfProfitOrLossCombined { get; }

        /// <summary>
        /// Whether the section is used only when profit or loss is not disclosed separately.
        /// </summary>
        public bool ShouldUseIfProfitOrLossCombined { get; }

        public IReadOnlyCollection<TaxonomyNodeReferenceExt> TaxonomyNodeReferences { get; }

        public IReadOnlyCollection<HypercubeReferenceExt> HypercubeReferences { get; }

        public SectionContext Clone() => Clone(Code);

        public SectionContext Clone(string code) =>
            new SectionContext(code, CoreSectionCodes, MappedCodeIfProfitOrLossCombined, CodeIfProfitOrLossCombined, ShouldUseIfProfitOrLossCombined, _labels, TaxonomyNodeReferences, HypercubeReferences);

        /// <summary>
        /// A copy drawing on the given core sections, which takes in the given elements and
        /// hypercubes besides its own.
        /// </summary>
        public SectionContext Clone(
            IEnumerable<string> coreSectionCodes,
            IEnumerable<TaxonomyNodeReferenceExt> taxonomyNodeReferences,
            IEnumerable<HypercubeReferenceExt> hypercubeReferences) =>
            new SectionContext(
                Code,
                coreSectionCodes,
                MappedCodeIfProfitOrLossCombined,
                CodeIfProfitOrLossCombined,
                ShouldUseIfProfitOrLossCombined,
                _labels,
                TaxonomyNodeReferences.Concat(taxonomyNodeReferences),
                HypercubeReferences.Concat(hypercubeReferences));

        /// <summary>
        /// The role of the section in the extension namespace, e.g. "http://example.com/role/210000".
        /// </summary>
        public string CreateSectionId(string extensionNamespace) => $"{extensionNamespace}/role/{Code}";

        /// <summary>
        /// The code leads the label, e.g. "[210000] Statement of financial position", so that the
        /// section code can be read back from it.
        /// </summary>
        public string CreateSectionDisplayLabel(string language) => $"[{Code}] {GetLabel(language)}";

        public string CreateSectionName(string extensionPrefix, string language) =>
            TaxonomyElementNameHelper.CreateNameFromLabel(CreateSectionDisplayLabel(language), extensionPrefix, language);

        public string CreateHypercubeDisplayLabel(string language) => $"{CreateSectionDisplayLabel(language)} - Table";

        public string CreateHypercubeId(string extensionPrefix) => $"{extensionPrefix}_Table{Code}";

        /// <summary>
        /// The label in the given language, else the first label, else the code.
        /// </summary>
        private string GetLabel(string language) =>
            _labels.Where(l => string.Equals(l.lang, language, StringComparison.OrdinalIgnoreCase))
                .Concat(_labels)
                .Select(l => l.labelValue)
                .FirstOrDefault() ?? Code;
    }
}
