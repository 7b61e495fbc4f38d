using System.Collections.Generic;
using EnsureThat;
using Data;
using System.Linq;

namespace NetSuite.Helpers
{
    public class NetSuitePovResult
    {

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="NetSuitePovResult"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cellTexts">The cell texts.</param>
        public NetSuitePovResult(ValueItem value, IReadOnlyCollection<CellTextInfo> cellTexts)
        {
            // Both arguments are checked up front so the getters below can dereference Value and
            // CellTexts without null checks.
            Ensure.That(value, nameof(value)).IsNotNull();
            Ensure.That(cellTexts, nameof(cellTexts)).IsNotNull();

            Value = value;
            CellTexts = cellTexts;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public ValueItem Value { get; }

        /// <summary>
        /// Gets the cell texts.
        /// </summary>
        /// <value>
        /// The cell texts.
        /// </value>
        public IReadOnlyCollection<CellTextInfo> CellTexts { get; }
        #endregion

        /// <summary>
        /// Gets the cell text field value.
        /// </summary>
        /// <param name="usesCellText">if set to <c>true</c> [uses cell text].</param>
        /// <param name="textOption">The text option.</param>
        /// <returns></returns>
        public string GetCellTextFieldValue(bool usesCellText, string textOption)
        {
            // Without cell text, or with a blank option name, the formatted number is shown
            // instead.
            if (!usesCellText || string.IsNullOrWhiteSpace(textOption))
                return Value.FormattedValue;

            // The first cell text whose name matches exactly (case-sensitive) wins; a missing
            // match yields an empty string rather than falling back to the formatted value.
            var cellText = CellTexts.FirstOrDefault(x => x.Name == textOption);
            return cellText == null
                ? string.Empty
                : cellText.Value;
        }
    }
}
