using System;

using Data.Interfaces;

using EnsureThat;

using Services.CalculationAdaptor;
using Services.Contracts;

using SuccincT.Options;

namespace Services
{
    /// <summary>
    /// A cell's tooltip is its cell code and, for a cell that the calculation adaptor fills, the
    /// calculation's expression on the next line.
    /// </summary>
    internal sealed class CellToolTipProvider : ICellToolTipProvider
    {
        private const string CalculationConfigurationKey = "Calculation";

        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;

        public CellToolTipProvider(ICustomValidationRuleFactory customValidationRuleFactory)
        {
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();

            _customValidationRuleFactory = customValidationRuleFactory;
        }

        public string GetCellToolTip(ITableDataCellItem cell)
        {
            var cellCode = GetFormattedCellCode(cell.CellReferenceCode, false);

            var expression = TryGetCalculationExpression(cell);

            return expression.HasValue ? cellCode + Environment.NewLine + expression.Value : cellCode;
        }

        public Option<string> TryGetCalculationExpression(ITableDataCellItem cell)
        {
            var data = cell.Anchor?.Data;
            if (data == null
                || data.AdaptorType != typeof(CalculationDataAdaptor).FullName
                || !data.Configuration.ContainsKey(CalculationConfigurationKey))
            {
                return Option<string>.None();
            }

            var expression = _customValidationRuleFactory.FromXml(data.Configuration[CalculationConfigurationKey])?.InvariantExpression;

            return string.IsNullOrWhiteSpace(expression) ? Option<string>.None() : Option<string>.Some(expression);
        }

        /// <summary>
        /// In an Excel comment a cell code is written in braces, as cells are named in calculation
        /// expressions; elsewhere it is shown as it is.
        /// </summary>
        public string GetFormattedCellCode(string cellCode, bool isExcelComment)
        {
            return isExcelComment ? "{" + cellCode + "}" : cellCode;
        }
    }
}
