/*
 * Pairs a value with its cell texts and picks what to show. It returns the formatted value unless
 * cell text is wanted and an option name is given; in that case it returns the value of the
 * matching cell text.
 */
using System.Collections.Generic;
using System.Linq;

using Data;

using EnsureThat;

namespace HFM.Helpers
{
    public class HfmPovResult
    {
        public HfmPovResult(ValueItem value, IReadOnlyCollection<CellTextInfo> cellTexts)
        {
            Ensure.That(value, nameof(value)).IsNotNull();
            Ensure.That(cellTexts, nameof(cellTexts)).IsNotNull();

            Value = value;
            CellTexts = cellTexts;
        }

        public ValueItem Value { get; }

        public IReadOnlyCollection<CellTextInfo> CellTexts { get; }

        public string GetCellTextFieldValue(bool usesCellText, string textOption)
        {
            if (!usesCellText || string.IsNullOrWhiteSpace(textOption))
            {
                return Value.FormattedValue;
            }

            // Names compare exactly and case-sensitively, and the first match wins. No match gives
            // an empty string, not the formatted value.
            CellTextInfo match = CellTexts.FirstOrDefault(cellText => cellText.Name == textOption);

            return match == null ? string.Empty : match.Value;
        }
    }
}
