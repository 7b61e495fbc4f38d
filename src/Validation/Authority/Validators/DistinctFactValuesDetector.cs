/*
 * Compares the values of a group of tagged facts to decide whether they disagree, and finds the
 * tags whose value equals that of a given tag. Each tag is paired with the data on its anchor in
 * the document. The tag's data type then decides how values are compared: dates by formatted
 * value, numbers rounded to their decimals, booleans and enumerations by raw value, and text by
 * its trimmed-if-fixed-format string. Values differ when grouping them by that key gives more than
 * one group.
 */
using EnsureThat;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Extensions;
using Services.Contracts.Validation;
using SuccincT.Functional;
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Interfaces;

namespace Validation.Authority.Validators
{
	internal sealed class DistinctFactValuesDetector : IDistinctFactValuesDetector
	{
		private readonly IValidationService _validationService;

		public DistinctFactValuesDetector(IValidationService validationService)
		{
			_validationService = validationService;
		}

		public bool ContainsDistinctValues(IReadOnlyCollection<IXbrlTag> tags, IRatDocument document)
		{
			// An empty collection has no differing values and returns before First is called.
			if (!tags.Any())
			{
				return false;
			}

			var facts = GetFacts(tags, document);
			// The data type of the first tag decides how the whole collection is compared, so all
			// tags are treated as that type.
			switch (facts.First().Item1.DataType)
			{
				case DataType.Date:
					return ContainsDistinctDateValues(facts);
				case DataType.Numeric:
					return ContainsDistinctNumericValues(facts);
				case DataType.Boolean:
					return ContainsDistinctEnumValues(facts);
				case DataType.Enumeration:
					return ContainsDistinctEnumValues(facts);
				case DataType.Text:
					return ContainsDistinctTextValues(facts, document.IsDPMDocument);

				case DataType.NotSet:
				default:
					throw new InvalidOperationException("Tag DataType isn't set");
			}
		}

		public IEnumerable<IXbrlTag> GetTagsWithSameValue(IRatDocument document, IEnumerable<IXbrlTag> tags, IXbrlTag tag)
		{
			// The reference tag's value is worked out the same way as the other tags' values;
			// Single expects exactly one fact.
			var factValue = GetFacts(tag.Yield(), document)
				.Single()
				.Into(f => GetFactValue(document, f));

			// object.Equals compares boxed values, so keys of different types never match: a
			// decimal 12 does not equal a double 12. Each fact is rounded at its own decimals, so
			// 1.2 with 1 decimal gives 12 but 1.20 with 2 decimals gives 120, and the two do not
			// match.
			return GetFacts(tags, document)
				.Where(f => object.Equals(GetFactValue(document, f), factValue))
				.Select(f => f.Item1);
		}

		private static IReadOnlyCollection<(IXbrlTag, IGenericDataObject)> GetFacts(IEnumerable<IXbrlTag> tags, IRatDocument document)
		{
			// The pairs are built once and stored, so later passes do not repeat the anchor
			// lookups.
			return tags
				.Select(x => (x, GetDataObject(x, document)))
				.ToReadOnly();
		}

		private static bool ContainsDistinctDateValues(IEnumerable<(IXbrlTag, IGenericDataObject)> facts)
		{
			return facts
				.GroupBy(x => x.Item2.FormattedXbrlValue)
				.Into(DoesContainSeveralGroups);
		}

		private static IGenericDataObject GetDataObject(IXbrlTag tag, IRatDocument document)
		{
			return document.TagAnchors.Find(tag.AnchorRef).Data;
		}

		private bool ContainsDistinctNumericValues(IEnumerable<(IXbrlTag, IGenericDataObject)> facts)
		{
			var decimalsAndFacts = facts
				.Select(GetDecimalsAndActualValuePairs)
				.ToList();

			var minDecimalsNumber = decimalsAndFacts.Min(pair => pair.Item1);
			var maxDecimalsNumber = decimalsAndFacts.Max(pair => pair.Item1);

			// Checks each precision from the finest down to the coarsest. At each level, only
			// facts reported with at least that many decimals are rounded to it. Example: 1.25
			// with 2 decimals and 1.2 with 1. At 2 decimals only 1.25 is included, giving one
			// group. At 1 decimal, 12.5 rounds away from zero to 13 and 12 stays 12, giving two
			// groups, so the result is true.
			for (var numberOfDecimals = maxDecimalsNumber; numberOfDecimals >= minDecimalsNumber; numberOfDecimals--)
			{
				var localNumberOfDecimals = numberOfDecimals;
				// Each pass is evaluated at once by DoesContainSeveralGroups, using the
				// per-iteration copy of the decimals.
				var isDistinct = decimalsAndFacts
					.Where(pair => pair.Item1 >= localNumberOfDecimals)
					.GroupBy(pair => GetRoundedValue(pair.Item2, localNumberOfDecimals))
					.Into(DoesContainSeveralGroups);

				if (isDistinct)
				{
					return true;
				}
			}

			return false;
		}

		private (int decimals, IComparable actualValue) GetDecimalsAndActualValuePairs((IXbrlTag, IGenericDataObject) fact)
		{
			return (GetDecimals(fact.Item2), GetActualValue(fact));
		}

		private static int GetDecimals(IGenericDataObject dataObject)
		{
			// Decimals are the significant decimals minus the destination scale: 2 significant
			// decimals with scale 3 give -1, which compares at tens.
			return (int)(dataObject.DisplayFormat.SignificantDecimals - dataObject.DestinationScale.Value);
		}

		private IComparable GetActualValue((IXbrlTag, IGenericDataObject) fact)
		{
			return _validationService
				.GetXbrlActualValue(fact.Item2, fact.Item1.TaxonomyId,
					fact.Item1.UseReversedSignageConvention, true);
		}

		/// <summary>
		/// Scales the number by 10^decimals so that values rounded to the same precision compare
		/// equal as keys. A negative decimals coarsens the comparison. Integer types are scaled and
		/// rounded as decimals, so a negative decimals coarsens them too. Unlisted types return
		/// null, which puts them all in one group.
		/// </summary>
		private static IComparable GetRoundedValue(IComparable number, int decimals)
		{
			switch (number)
			{
				case decimal numDecimal:
					return Math.Round(numDecimal * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case float numFloat:
					// Multiplying a float by a double gives a double, so floats produce double
					// keys, not float keys.
					return Math.Round(numFloat * Math.Pow(10, decimals), MidpointRounding.AwayFromZero);

				case double numDouble:
					return Math.Round(numDouble * Math.Pow(10, decimals), MidpointRounding.AwayFromZero);

				case sbyte numSbyte:
					return Math.Round(numSbyte * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case short numShortOrInt16:
					return Math.Round(numShortOrInt16 * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case int numIntOrInt32:
					return Math.Round(numIntOrInt32 * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case long numLong:
					return Math.Round(numLong * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case byte numByte:
					return Math.Round(numByte * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case ushort numUshortOrUint16:
					return Math.Round(numUshortOrUint16 * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case uint numUint:
					return Math.Round(numUint * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				case ulong numUlong:
					return Math.Round(numUlong * Convert.ToDecimal(Math.Pow(10, decimals)), MidpointRounding.AwayFromZero);

				default:
					return null;
			}
		}

		/// <summary>
		/// Also used for booleans, which are grouped by their raw Value just like enumerations.
		/// </summary>
		private static bool ContainsDistinctEnumValues(IEnumerable<(IXbrlTag, IGenericDataObject)> facts)
		{
			return facts
				.GroupBy(x => x.Item2.Value)
				.Into(DoesContainSeveralGroups);
		}

		private static bool ContainsDistinctTextValues(IEnumerable<(IXbrlTag, IGenericDataObject)> facts, bool isDpmDocument)
		{
			return facts
				.GroupBy(x => GetAnchorDataString(x, isDpmDocument))
				.Into(DoesContainSeveralGroups);
		}

		private static string GetAnchorDataString((IXbrlTag, IGenericDataObject) fact, bool isDpmDocument)
		{
			return fact.Item2.GetTrimmedValueIfFixedFormat(isDpmDocument);
		}

		private static bool DoesContainSeveralGroups<TKey, TElement>(IEnumerable<IGrouping<TKey, TElement>> groups)
		{
			// One group means all values are equal; zero groups cannot happen, because callers
			// have already ruled out an empty collection.
			return groups.Count() > 1;
		}

		private IComparable GetFactValue(IRatDocument document, (IXbrlTag, IGenericDataObject) fact)
		{
			// Gives the same comparison key ContainsDistinctValues uses for the type, except that
			// numbers are rounded at each fact's own decimals.
			switch (fact.Item1.DataType)
			{
				case DataType.Date:
					return fact.Item2.FormattedXbrlValue;

				case DataType.Numeric:
					return GetDecimalsAndActualValuePairs(fact)
						.Into(x => GetRoundedValue(x.actualValue, x.decimals));

				case DataType.Boolean:
					return fact.Item2.Value;

				case DataType.Enumeration:
					return fact.Item2.Value;

				case DataType.Text:
					return GetAnchorDataString(fact, document.IsDPMDocument);

				// NotSet and any other type throw ArgumentOutOfRangeException here, whereas
				// ContainsDistinctValues throws InvalidOperationException.
				default:
					throw new ArgumentOutOfRangeException($"Unsupported '{fact.Item1.DataType}' tag data type");
			}
		}
	}
}
