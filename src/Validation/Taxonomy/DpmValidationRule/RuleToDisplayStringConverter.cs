/*
 * Builds display strings for a validation rule's formula, trimming long sum(...) operators to
 * their first ten cell references. The constructor first splits filler text so that each "sum("
 * stands in its own part. Both output methods then run ShortenSums over a copy of those parts and
 * concatenate each part's name or value string. ShortenSums finds a sum, locates its closing part
 * by bracket counting, shortens the nested sums inside it and trims the cell references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal sealed class RuleToDisplayStringConverter
	{
		public const int MaxNumberOfDisplayedTermsInSum = 10;
		public const string TrimmingEllipses = @"... ";
		private static readonly string SplitBySumAndKeepSumInListPattern = "(" + Regex.Escape(@"sum(") + ")";

		private readonly IReadOnlyCollection<IFormulaPart> _parts;

		public RuleToDisplayStringConverter(IEnumerable<IFormulaPart> formulas)
		{
			Ensure.That(formulas, "formulas").IsNotNull();

			_parts = BreakAdjacentSums(formulas);
		}

		public string ToFormulaWithAnchorNames()
		{
			return string.Concat(ShortenSums(_parts.ToList(), 0).Select(p => p.ToDisplayNameString()));
		}

		public string ToFormulaWithValues(string formatCulture)
		{
			Ensure.That(formatCulture, "formatCulture").IsNotNull();

			return string.Concat(ShortenSums(_parts.ToList(), 0).Select(p => p.ToDisplayValueString(formatCulture)));
		}

		private IReadOnlyCollection<IFormulaPart> BreakAdjacentSums(IEnumerable<IFormulaPart> ruleFormulas)
		{
			List<IFormulaPart> result = new List<IFormulaPart>();
			foreach (IFormulaPart item in ruleFormulas)
			{
				string processedPart;
				if (TryProcessFormulaFiller(item, out processedPart) && processedPart.Contains(@"sum("))
				{
					// The capturing group makes Regex.Split keep each "sum(" as its own chunk, so
					// "sum(a)+sum(" gives "sum(", "a)+" and "sum(" once the empty chunks are
					// dropped.
					string[] chunks = Regex.Split(processedPart, SplitBySumAndKeepSumInListPattern, RegexOptions.IgnoreCase);
					result.AddRange(chunks.Where(s => !string.IsNullOrEmpty(s)).Select(s => new FormulaFiller(s)));
				}
				else
				{
					result.Add(item);
				}
			}

			return result;
		}

		private IReadOnlyCollection<IFormulaPart> ShortenSums(IEnumerable<IFormulaPart> parts, int startIndex)
		{
			List<IFormulaPart> result = parts.ToList();

			int sumStartIndex = startIndex;
			while ((sumStartIndex = GetSumStartIndex(result, sumStartIndex)) > -1)
			{
				List<IFormulaPart> shortenedParts = new List<IFormulaPart>();
				int sumEndIndex = GetSumEndIndex(result, sumStartIndex);

				shortenedParts.AddRange(GetItemsBeforeSum(result, sumStartIndex));
				shortenedParts.AddRange(GetShortenSum(GetSumContents(result, sumStartIndex, sumEndIndex)));
				shortenedParts.AddRange(GetItemsAfterSum(result, sumEndIndex));

				result = shortenedParts;
				++sumStartIndex;
			}

			return result;
		}

		private IEnumerable<IFormulaPart> GetItemsBeforeSum(List<IFormulaPart> items, int startIndex)
		{
			return items.GetRange(0, startIndex);
		}

		private IReadOnlyCollection<IFormulaPart> GetSumContents(List<IFormulaPart> result, int startIndex, int endIndex)
		{
			return result.GetRange(startIndex, endIndex - startIndex + 1);
		}

		private IEnumerable<IFormulaPart> GetItemsAfterSum(List<IFormulaPart> items, int endIndex)
		{
			// Takes everything after endIndex; the count is zero when the sum closes the list.
			return items.GetRange(endIndex + 1, (items.Count - endIndex) - 1);
		}

		private IEnumerable<IFormulaPart> GetShortenSum(IReadOnlyCollection<IFormulaPart> parts)
		{
			List<IFormulaPart> result = new List<IFormulaPart>();

			// Starting at index 1 skips this sum's own opening part, so only the nested sums are
			// shortened first.
			List<IFormulaPart> shortenSumParts = ShortenSums(parts, 1).ToList();

			int termLeft = MaxNumberOfDisplayedTermsInSum;
			for (int i = 0; i < shortenSumParts.Count; i++)
			{
				TableCellReference cellRef = shortenSumParts[i] as TableCellReference;
				if (cellRef != null)
				{
					result.Add(cellRef);

					--termLeft;
					// Trimming happens only if at least two parts follow the tenth reference. With
					// ten references joined by "+" fillers, "sum(" plus 19 parts plus ")" puts the
					// tenth at index 19 of 21, and nothing is cut. With eleven references there
					// are 23 parts; the tenth is still at index 19, so it is followed by "... "
					// and the closing part.
					if (termLeft == 0 && i < shortenSumParts.Count - 2)
					{
						result.Add(new FormulaFiller(TrimmingEllipses));
						result.Add(shortenSumParts.Last());
						break;
					}
				}
				else
				{
					result.Add(shortenSumParts[i]);
				}
			}

			return result;
		}

		private bool TryProcessFormulaFiller(IFormulaPart part, out string processedString)
		{
			processedString = null;

			FormulaFiller filler = part as FormulaFiller;
			if (filler == null)
			{
				return false;
			}

			processedString = filler.ToString();
			return true;
		}

		private int GetSumStartIndex(IReadOnlyList<IFormulaPart> parts, int startIndex)
		{
			return GetFirstIndexOfString(parts, @"sum(", startIndex);
		}

		/// <summary>
		/// Each filler adds one for containing "(" and subtracts one for containing ")", however
		/// many of each it holds, and the first drop to zero marks the end. The opening part adds
		/// one, so a filler like ")+(" leaves the count unchanged.
		/// </summary>
		private int GetSumEndIndex(IReadOnlyList<IFormulaPart> parts, int sumStartIndex)
		{
			int counter = 0;
			for (int i = sumStartIndex; i < parts.Count; ++i)
			{
				string processedPart;
				if (TryProcessFormulaFiller(parts[i], out processedPart))
				{
					if (processedPart.Contains("("))
					{
						++counter;
					}

					if (processedPart.Contains(")"))
					{
						--counter;
						if (counter == 0)
						{
							return i;
						}
					}
				}
			}

			throw new InvalidOperationException(@"A bad formed Sum operator in a validation rule");
		}

		private int GetFirstIndexOfString(IReadOnlyList<IFormulaPart> parts, string str, int startIndex)
		{
			for (int i = startIndex; i < parts.Count; ++i)
			{
				if (IsMatchedFiller(parts[i], str))
				{
					return i;
				}
			}

			return -1;
		}

		private bool IsMatchedFiller(IFormulaPart part, string fillerString)
		{
			string processedText;
			// Matching lowercases the filler text, so "SUM(" also counts as a sum start.
			return TryProcessFormulaFiller(part, out processedText) && processedText.ToLower().Contains(fillerString);
		}
	}
}
