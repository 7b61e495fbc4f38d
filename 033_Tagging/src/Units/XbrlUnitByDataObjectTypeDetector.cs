namespace Tagging.Units
{
    using Common.Collections;
    using Common.Extensions;
    using Data;
    using EnsureThat;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TaxonomyData;

    internal sealed class XbrlUnitByDataObjectTypeDetector : IXbrlUnitByDataObjectTypeDetector
    {
        private readonly Services.Contracts.IReportingSettingsService _reportingSettingsService;

        public XbrlUnitByDataObjectTypeDetector(Services.Contracts.IReportingSettingsService reportingSettingsService)
        {
            Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();

            _reportingSettingsService = reportingSettingsService;
        }

        /// <summary>
        /// Text has no unit and returns null. Percent, Number and CurrencyPercent pick the first
        /// unit whose numerator type matches, so CurrencyPercent resolves through ContextualUnits
        /// here. First throws when the settings list holds no matching unit.
        /// </summary>
        public XbrlUnit GetXbrlUnit(NumericTypeEnum numericType) =>
        numericType switch
        {
            NumericTypeEnum.Text => null,
            NumericTypeEnum.CompanyCurrency => _reportingSettingsService.CurrentCurrency,
            NumericTypeEnum.RatioCurrencyPerShare => _reportingSettingsService.Units.First(u => u.IsDivide &&
                                                                                                u.Numerator.Value == _reportingSettingsService.CurrentCurrency.Numerator.Value &&
                                                                                                u.Denominator.Type == MeasureType.SharesOutstanding),
            NumericTypeEnum.Percent or
            NumericTypeEnum.Number or
            NumericTypeEnum.CurrencyPercent => _reportingSettingsService.Units.First(u => u.Numerator.Type == GetNumeratorType(numericType)),
            _ => throw new ArgumentOutOfRangeException("Unknown NumericTypeEnum value " + numericType.ToString())

        };

        /// <summary>
        /// Returns the units offered for a numeric type. The direct mapping sends CurrencyPercent
        /// to Units rather than ContextualUnits.
        /// </summary>
        public IReadOnlyCollection<XbrlUnit> GetXbrlUnits(IReadOnlyCollection<XbrlUnit> units, NumericTypeEnum numericType)
        {
            MeasureType numeratorType = GetNumeratorType(numericType, shouldUseDirectMapping: true);

            // The pattern with the when guard lets String through only for CompanyCurrency, while
            // ContextualUnits and SharesOutstanding always pass. RatioCurrencyPerShare also maps
            // to String, fails that guard, and falls to the divide-unit case below.
            return numeratorType switch
            {
                MeasureType.XbrlElementName => CollectionEx.Empty<XbrlUnit>(),
                MeasureType.String or
                MeasureType.ContextualUnits or
                MeasureType.SharesOutstanding when numeratorType != MeasureType.String ||
                                                   numericType is NumericTypeEnum.CompanyCurrency
                => units.Where(u => u.Numerator.Type == numeratorType && u.Numerator.InActiveList && !u.IsDivide)
                        .ToReadOnly(),
                MeasureType.String when numericType is NumericTypeEnum.RatioCurrencyPerShare
                => units.Where(u => u.IsDivide && u.Numerator.Type == MeasureType.String && u.Numerator.InActiveList && 
                                    u.Denominator.Type == MeasureType.SharesOutstanding)
                        .ToReadOnly(),
                MeasureType.Units
                => units.Where(u => u.Numerator.InActiveList || u.Numerator.Type == MeasureType.Units)
                        .OrderBy(u => u.Name)
                        .ToReadOnly(),
                _ => throw new ArgumentOutOfRangeException($"Unknown '{numeratorType}' measure type")
            };
        }

        /// <summary>
        /// Both unit methods rely on this mapping, so changing an entry changes what GetXbrlUnit
        /// and GetXbrlUnits return together.
        /// </summary>
        private static MeasureType GetNumeratorType(NumericTypeEnum numericType, bool shouldUseDirectMapping = false) =>
        numericType switch
        {
            NumericTypeEnum.Text => MeasureType.XbrlElementName,
            NumericTypeEnum.CompanyCurrency => MeasureType.String,
            NumericTypeEnum.RatioCurrencyPerShare => MeasureType.String,
            NumericTypeEnum.Percent => MeasureType.SharesOutstanding,
            NumericTypeEnum.Number => MeasureType.ContextualUnits,
            NumericTypeEnum.CurrencyPercent => shouldUseDirectMapping ? MeasureType.Units : MeasureType.ContextualUnits,
            _ => throw new ArgumentOutOfRangeException($"Unknown '{numericType}' numeric type")
        };
    }
}
