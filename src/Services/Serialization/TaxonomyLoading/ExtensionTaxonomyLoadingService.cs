/*
 * Turns an extension XML string into an ExtensionTaxonomy. Load deserializes the XML into an
 * Extension; on any exception it logs the error and yields none, so Load returns
 * ExtensionTaxonomy.Empty instead of throwing. A successful result is mapped field by field:
 * semicolon-separated list values become trimmed string sequences, each core section selector
 * becomes two (selector, code) pairs, and each section node becomes a SectionContext with its
 * labels and references. Null labels, selectors and section nodes are treated as empty, while an
 * unknown selector condition throws once the selectors are enumerated.
 */
namespace Services.Serialization.TaxonomyLoading
{
	using Common.Helpers;

	using Contracts.TaxonomyLoading;

	using Data;
	using Data.ExtensionTax;

	using EnsureThat;

	using Prism.Logging;

	using Serialization.TaxonomyLoading.ExtensionTax;

	using SuccincT.Functional;
	using SuccincT.Options;

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using static Common.Extensions.LoggerFacadeExtensions;
	using static Common.Extensions.OptionExtensions;

	internal sealed class ExtensionTaxonomyLoadingService : IExtensionTaxonomyLoadingService
	{
		/// <summary>
		/// Split takes a string array, so the single separator is wrapped in one.
		/// </summary>
		private static readonly string[] DefaultValueSeparators = { ";" };

		private readonly ILoggerFacade _logger;

		public ExtensionTaxonomyLoadingService(ILoggerFacade logger)
		{
			Ensure.That(logger, nameof(logger)).IsNotNull();
			_logger = logger;
		}

		public ExtensionTaxonomy Load(string extensionXml) =>
			TryDeserializeExtension(extensionXml)
				.FastMap(ToExtensionTaxonomy)
				.OrValue(ExtensionTaxonomy.Empty);

		/// <summary>
		/// Catches every exception, not only XML format errors, and turns it into None so that Load
		/// can fall back to the empty taxonomy.
		/// </summary>
		private Option<Extension> TryDeserializeExtension(string extensionXml)
		{
			try
			{
				return XmlFileHelper.Deserialize<Extension>(extensionXml);
			}
			catch (Exception exception)
			{
				_logger.Error($"An error occurred when taxonomy extension deserialization: {exception}");
				return Option.None<Extension>();
			}
		}

		/// <summary>
		/// A null value gives an empty sequence. Empty entries are removed before trimming, so
		/// "A;;B" gives A and B, but "A; ;B" gives A, an empty string and B. The result is lazy.
		/// </summary>
		private static IEnumerable<string> SplitListValue(string? listValue) =>
			listValue?
				.Split(DefaultValueSeparators, StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Trim()) ?? Enumerable.Empty<string>();

		private static IEnumerable<T> EmptyIfNull<T>(IEnumerable<T>? source) =>
			source ?? Enumerable.Empty<T>();

		private static ExtensionTaxonomy ToExtensionTaxonomy(Extension extension) =>
			new ExtensionTaxonomy(
				extension.MainCoreSectionCodeListValue.Into(SplitListValue),
				extension.ExtensionSectionCodeWithDisabledAutoTaggingListValue.Into(SplitListValue),
				EmptyIfNull(extension.CoreSectionSelectors).SelectMany(ToSectionCodeSelectorsWithCodes),
				EmptyIfNull(extension.PresentationNode?.SectionNodes).Select(ToSectionContext));

		/// <summary>
		/// Each selector yields exactly two pairs: the condition taken as true paired with Then,
		/// and as false paired with Else; either code may be null. Being an iterator, it resolves
		/// the condition name only when enumerated.
		/// </summary>
		private static IEnumerable<(SectionCodeSelector, string?)> ToSectionCodeSelectorsWithCodes(CoreSectionSelector coreSectionSelector)
		{
			string propertyName = ToAuthorSettingsPropertyName(coreSectionSelector.Condition);
			yield return (new SectionCodeSelector(propertyName, true), coreSectionSelector.Then);
			yield return (new SectionCodeSelector(propertyName, false), coreSectionSelector.Else);
		}

		/// <summary>
		/// Accepts only the four listed condition names and returns each unchanged; any other
		/// value, including null, throws ArgumentOutOfRangeException.
		/// </summary>
		private static string ToAuthorSettingsPropertyName(string condition)
		{
			switch (condition)
			{
				case "IsStatementOfFinancialPositionCurrentNonCurrent":
					return "IsStatementOfFinancialPositionCurrentNonCurrent";
				case "IsProfitOrLossFunction":
					return "IsProfitOrLossFunction";
				case "IsOtherComprehensiveIncomeNetOfTax":
					return "IsOtherComprehensiveIncomeNetOfTax";
				case "IsStatementOfCashFlowsDirect":
					return "IsStatementOfCashFlowsDirect";
				default:
					throw new ArgumentOutOfRangeException($"Unknown '{condition}' condition");
			}
		}

		/// <summary>
		/// Copies the node's code and flag as they are, splits the mapped core codes, wraps the two
		/// combined-case codes as string options, and maps labels to (value, language) tuples.
		/// </summary>
		private static SectionContext ToSectionContext(SectionNode sectionNode) =>
			new SectionContext(
				sectionNode.Code,
				sectionNode.MappedCoreSectionCodeListValue.Into(SplitListValue),
				sectionNode.MappedCodeIfProfitOrLossCombined.AsStringOption(),
				sectionNode.CodeIfProfitOrLossCombined.AsStringOption(),
				sectionNode.UseIfProfitOrLossCombined,
				EmptyIfNull(sectionNode.Labels).Select(l => (labelValue: l.Value, lang: l.Lang)),
				sectionNode.TaxonomyNodeReferences.Select(ToTaxonomyNodeReferenceExt),
				sectionNode.HypercubeReferences.Select(ToHypercubeReferenceExt));

		private static TaxonomyNodeReferenceExt ToTaxonomyNodeReferenceExt(TaxonomyNodeReference taxonomyNodeReference) =>
			new TaxonomyNodeReferenceExt(
				taxonomyNodeReference.CoreSectionCode,
				taxonomyNodeReference.Name,
				taxonomyNodeReference.UseIfProfitOrLossCombined);

		private static HypercubeReferenceExt ToHypercubeReferenceExt(HypercubeReference hypercubeReference) =>
			new HypercubeReferenceExt(
				hypercubeReference.CoreSectionCode,
				hypercubeReference.Name,
				hypercubeReference.UseIfProfitOrLossCombined);
	}
}
