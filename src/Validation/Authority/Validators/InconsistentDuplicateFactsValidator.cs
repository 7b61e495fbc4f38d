/*
 * Reports facts tagged more than once with differing values. The duplicate-facts service groups
 * the document's tags, the distinct-values detector picks the groups that disagree, and each tag
 * in such a group gets its own fail result. When no group disagrees, a pass result is returned
 * instead. For DPM documents only tags whose filing indicator is filed take part, and messages
 * name table cells and add the value chosen for export. Other documents compare whole groups, and
 * their messages name the element and period. The document is held in a field that must be set
 * before the helpers reading it run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EnsureThat;
using MoreLinq;
using Common;
using Common.Extensions;
using Common.ServiceInfrastructure;
using Data;
using Data.Enums;
using Data.Extensions;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Tagging.Contracts;
using TaxonomyData.Enums;
using Validation.Taxonomy;
using SuccincT.Options;

namespace Validation.Authority.Validators
{
	internal sealed class InconsistentDuplicateFactsValidator : AuthorityValidatorBase
	{

		/// <summary>
		/// Text values longer than this many characters are cut and given a trailing "...". A
		/// 60-character value shows its first 50 characters plus the ellipsis.
		/// </summary>
		private const int TextTagValueMaxLength = 50;
		private readonly ITaxonomyTagNameService _taxonomyTagNameService;
		private readonly IDpmTaxonomyService _dpmTaxonomyService;
		private readonly IDuplicateFactsService _duplicateFactsService;
		private readonly IFilingIndicatorsService _filingIndicatorsService;
		private readonly IDistinctFactValuesDetector _distinctFactValuesDetector;
		/// <summary>
		/// Set on each run by InitializeDocumentData and read by the tag-group, filing-indicator,
		/// message and cell-reference helpers. Those helpers rely on it being set first.
		/// </summary>
		private IRatDocument _document;

		public InconsistentDuplicateFactsValidator(IAuthorityValidationRule rule,
			ITaxonomyTagNameService taxonomyTagNameService,
			IDpmTaxonomyService dpmTaxonomyService,
			IDuplicateFactsService duplicateFactsService,
			IFilingIndicatorsService filingIndicatorsService,
			IDistinctFactValuesDetector distinctFactValuesDetector,
			IValidationService validationService) : base(rule, validationService)
		{
			Ensure.That(taxonomyTagNameService, nameof(taxonomyTagNameService)).IsNotNull();
			Ensure.That(duplicateFactsService, nameof(duplicateFactsService)).IsNotNull();
			Ensure.That(distinctFactValuesDetector, nameof(distinctFactValuesDetector)).IsNotNull();
			_taxonomyTagNameService = taxonomyTagNameService;
			_dpmTaxonomyService = dpmTaxonomyService;
			_duplicateFactsService = duplicateFactsService;
			_filingIndicatorsService = filingIndicatorsService;
			_distinctFactValuesDetector = distinctFactValuesDetector;
		}

		protected override IEnumerable<AuthorityValidationResult> ValidateImpl(IEnumerable<object> items, IRatDocument document)
		{
			var failResults = ValidateForInconsistentDuplicateFacts(document).ToReadOnly();
			// An empty set of failures means no duplicate group disagreed, so a single pass result
			// takes its place.
			return failResults.Any() ? failResults : CreatePassResult();
		}

		private IEnumerable<AuthorityValidationResult> ValidateForInconsistentDuplicateFacts(IRatDocument document)
		{
			// Must run first, because the following helpers read the document from the field
			// rather than from the parameter.
			InitializeDocumentData(document);
			var duplicateTagGroups = GetDuplicateTagGroups();
			// Without duplicates there is nothing to compare, and ValidateImpl turns the empty
			// sequence into a pass.
			if (!duplicateTagGroups.Any()) 
				return Enumerable.Empty<AuthorityValidationResult>();
			return document.IsDPMDocument
				? ValidateIncludingEmptyFactValuesForReportedTables(duplicateTagGroups,
					GetReportedFilingIndicators(document), document)
				: ValidateIgnoringEmptyFactValues(duplicateTagGroups, document);
		}

		private void InitializeDocumentData(IRatDocument document)
		{
			_document = document;
		}

		private IReadOnlyCollection<IEnumerable<IXbrlTag>> GetDuplicateTagGroups()
		{
			var tags = _document.XbrlTags;
			return _duplicateFactsService.GetDuplicatedFactGroups(tags.Items)
				.Select(g => g.OfType<IXbrlTag>()).ToReadOnly();
		}

		/// <summary>
		/// Only indicators in the Filed state count. Their XBRL values form the set that each tag's
		/// filing indicator is looked up in.
		/// </summary>
		private ISet<string> GetReportedFilingIndicators(IRatDocument document)
		{
			return new HashSet<string>(_filingIndicatorsService
				.Execute(new GetAllFilingIndicatorsQuery(document.Id))
				.Where(x => x.FilingState == FilingState.Filed)
				.Select(x => x.XbrlValue));
		}

		private IEnumerable<AuthorityValidationResult> ValidateIncludingEmptyFactValuesForReportedTables(
			IEnumerable<IEnumerable<IXbrlTag>> duplicateTagGroups,
			ISet<string> filingIndicators, IRatDocument document)
		{
			return duplicateTagGroups
				.Where(tags => _distinctFactValuesDetector
					.ContainsDistinctValues(GetReportedFactsIncludingEmptyForReportedTables(tags, filingIndicators).ToReadOnly(), document))
				.SelectMany(g => GetFailResultsForTags(document, g));
		}

		/// <summary>
		/// Keeps only tags whose filing indicator is in the filed set, so duplicates in unreported
		/// tables are left out of the comparison.
		/// </summary>
		private IEnumerable<IXbrlTag> GetReportedFactsIncludingEmptyForReportedTables(IEnumerable<IXbrlTag> tags, ISet<string> filingIndicators)
		{
			return tags.Where(x => filingIndicators.Contains(GetFilingIndicator(x)));
		}

		private string GetFilingIndicator(IXbrlTag tag)
		{
			return _dpmTaxonomyService.GetFilingIndicator(tag, _document);
		}

		private IEnumerable<AuthorityValidationResult> ValidateIgnoringEmptyFactValues(IEnumerable<IEnumerable<IXbrlTag>> duplicateTagGroups, IRatDocument document)
		{
			return duplicateTagGroups
				.Where(g => _distinctFactValuesDetector.ContainsDistinctValues(g.ToReadOnly(), document))
				.SelectMany(g => GetFailResultsForTags(document, g));
		}

		private IEnumerable<AuthorityValidationResult> GetFailResultsForTags(IRatDocument document, IEnumerable<IXbrlTag> tags)
		{
			var tagList = tags.ToReadOnly();
			var message = GetInnerFailMessage(tagList);
			// The export-value line is built once per group and appended, on a new line, to every
			// tag's message in that group.
			Option<string> tagValueForExportFailMessagePart = document.IsDPMDocument
				? GetTagValueForExportFailMessagePart(document, tagList)
				: Option<string>.None();
			// One fail result per tag, each anchored to that tag, so a disagreeing group of three
			// tags yields three results.
			return tagList.Select(t =>
			{
				var (expression, evaluationResult) = GetExpressionWithEvaluationResult(document, tagList, t);
				return new AuthorityValidationResult
				{
					AnchorIds = new List<string> { t.AnchorRef },
					Category = Rule.Category,
					Message = tagValueForExportFailMessagePart.MatchResult(mp => message + Environment.NewLine + mp, message),
					PassOrFail = false,
					Expression = expression,
					EvaluationResult = evaluationResult
				};
			});
		}

		private string GetInnerFailMessage(IEnumerable<IXbrlTag> tags)
		{
			return _document.IsDPMDocument
				? GetInnerFailMessageForFixedFormat(tags)
				: GetInnerFailMessageForFreeFormat(tags);
		}

		private string GetInnerFailMessageForFreeFormat(IEnumerable<IXbrlTag> tags)
		{
			// The group's first tag supplies the element name and period used in the message.
			var tag = tags.First();
			var tagFullName = string.Empty;
			// The full name is looked up only when both the element name and the taxonomy id are
			// present. Otherwise the two-argument message without it is used.
			if (!string.IsNullOrEmpty(tag.ElementName) && !string.IsNullOrEmpty(tag.TaxonomyId))
			{
				tagFullName = _taxonomyTagNameService.GetTagFullName(tag, _document);
			}
			var reportingPeriod = GetPeriodMessageString(tag.PeriodReference, _document.FormatCulture);

			return string.IsNullOrEmpty(tagFullName)
				? string.Format(Properties.Resources.DuplicateValidatorFailMessage_2args, tag.ElementName, reportingPeriod)
				: string.Format(Properties.Resources.DuplicateValidatorFailMessage_3args, tagFullName, tag.ElementName, reportingPeriod);
		}

		private string GetInnerFailMessageForFixedFormat(IEnumerable<IXbrlTag> tags)
		{
			// Lists each tag as its table name and cell code, with entries joined by ", ".
			return string.Format(Properties.Resources.DuplicateValidatorFailMessageFreeFormat_1arg, string.Join(", ", tags.Select(GetCellReferenceName)));
		}
		
		private string GetCellReferenceName(IXbrlTag tag)
		{
			var tableReference = _document.TableReferences.TryFindById(tag.TableReferenceId);
			var cell = _document.TableCells.GetCellByAnchorRef(tag.AnchorRef);
			return $"{tableReference.Name} {cell.CellReferenceCode}";
		}

		/// <summary>
		/// Instants show the start date and durations show "start - end", both in the document
		/// culture's short date pattern. Other period types give an empty string.
		/// </summary>
		private static string GetPeriodMessageString(XbrlPeriod xbrlPeriod, string culture)
		{
			var cultureInfo = new CultureInfo(culture);
			switch (xbrlPeriod.Type)
			{
				case PeriodType.Instant:
					return xbrlPeriod.StartDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo);
				case PeriodType.Duration:
					return GetDurationPeriodMessage(xbrlPeriod, cultureInfo);
				default:
					return string.Empty;
			}
		}

		private static string GetDurationPeriodMessage(XbrlPeriod xbrlPeriod, CultureInfo cultureInfo)
		{
			// Duration periods are expected to carry an end date; EndDate.Value throws when it is
			// absent.
			return $"{xbrlPeriod.StartDate.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo)} - {xbrlPeriod.EndDate.Value.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo)}";
		}
		
		private string GetTagValueForExportFailMessagePart(IRatDocument document, IEnumerable<IXbrlTag> tags)
		{
			// Tags with an empty anchor data string are dropped before the service picks the
			// single fact whose value is shown for export.
			var tagsPreferringAnchorTags = tags.Where(t => !string.IsNullOrEmpty(GetAnchorDataString(t, document))).ToReadOnly();
			var baseTag = (IXbrlTag)_duplicateFactsService.GetSingleFact(tagsPreferringAnchorTags, document);
			var baseTagValue = GetTagValue(document, baseTag);
			return string.Format(Properties.Resources.DuplicateValidatorTagValueForExportFailMessagePart, baseTagValue);
		}

		private (string Expression, string EvaluationResult) GetExpressionWithEvaluationResult(IRatDocument document, IEnumerable<IXbrlTag> tags, IXbrlTag currentTag)
		{
			var currentTagValue = GetTagDisplayValue(document, currentTag);
			// Removes the current tag from the group. The group needs at least one other tag,
			// since First below throws on an empty list.
			var otherTagsList = tags.Except(currentTag.Yield()).ToList();
			var otherTags = otherTagsList.Select(t => GetTagDisplayValue(document, t));
			// For example, a current value of 100 with others of 90 and 95 gives "100 = 90 = 95".
			var expression = string.Join(" = ", currentTagValue.Yield().Concat(otherTags));
			// Only the first other tag is compared, so with those values the result is 100 - 90,
			// shown as 10 in the document culture.
			var evaluationResult = GetEvaluationResult(document, currentTag, otherTagsList.First());
			return (expression, evaluationResult);
		}
		
		private string GetTagDisplayValue(IRatDocument document, IXbrlTag tag)
		{
			var value = GetTagValue(document, tag);
			// Non-DPM documents show the value as it is. DPM documents replace an empty value, or
			// one that is a lone double quote, with the bracketed fallback text.
			if (!document.IsDPMDocument || !string.IsNullOrEmpty(value) && value != "\"") return value;

			return $"[{Properties.Resources.FallbackDisplayValue}]";
		}

		private string GetTagValue(IRatDocument document, IXbrlTag tag)
		{
			var data = GetAnchorData(tag, document);
			// Booleans are shown formatted and numbers in the document culture. Dates and
			// enumerations are quoted, and text is trimmed, shortened, then quoted. Any other data
			// type throws.
			switch (tag.DataType)
			{
				case DataType.Boolean:
					return data.FormattedXbrlValue;
				case DataType.Numeric:
					return GetNumericTagStringValue(document, tag, data);
				case DataType.Date:
				case DataType.Enumeration:
					return data.Value.Into(WrapInDoubleQuotes);
				case DataType.Text:
					var textValue = data.GetTrimmedValueIfFixedFormat(document.IsDPMDocument);
					var trimmedValue = textValue.Into(TrimIfLongerThanMaxLength);
					return trimmedValue.Into(WrapInDoubleQuotes);
				default:
					throw new ArgumentOutOfRangeException($"Unknown '{tag.DataType}' data type");
			}
		}
		
		private string GetNumericTagStringValue(IRatDocument document, IXbrlTag tag, IGenericDataObject data)
		{
			// A value that cannot be read as a number yields an empty string.
			return TryGetNumericTagValue(tag, data)
				.MatchResult(d => GetDecimalString(document, d), string.Empty);
		}

		private string GetEvaluationResult(IRatDocument document, IXbrlTag leftTag, IXbrlTag rightTag)
		{
			// Non-numeric pairs have no difference to show, so the result is empty. Numbers that
			// cannot be read count as zero.
			if (leftTag.DataType != DataType.Numeric || rightTag.DataType != DataType.Numeric)
				return string.Empty;
			var currentValue = TryGetNumericTagValue(leftTag, GetAnchorData(leftTag, document))
				.OrValue(decimal.Zero);
			var otherValue = TryGetNumericTagValue(rightTag, GetAnchorData(rightTag, document))
				.OrValue(decimal.Zero);
			var difference = currentValue - otherValue;
			return GetDecimalString(document, difference);
		}

		private static string GetDecimalString(IRatDocument document, decimal value)
		{
			return GetDecimalString(new CultureInfo(document.FormatCulture), value);
		}

		private static string GetDecimalString(CultureInfo cultureInfo, decimal value)
		{
			// Uses the culture's own decimal-digit count, which is 2 in en-US, so 1234.5 shows as
			// "1,234.50".
			return value.ToString($"N{cultureInfo.NumberFormat.NumberDecimalDigits}", cultureInfo);
		}

		private static string WrapInDoubleQuotes(string text)
		{
			return "\"" + text + "\"";
		}

		private static string TrimIfLongerThanMaxLength(string text)
		{
			if (text.Length <= TextTagValueMaxLength) 
				return text;
			return text.Substring(0, TextTagValueMaxLength) + "...";
		}
	}
}
