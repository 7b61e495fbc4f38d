/*
 * Maps a numeric type onto XBRL units from the reporting settings: GetXbrlUnit picks one default
 * unit, and GetXbrlUnits filters a supplied list down to the choices for that type. Both rely on
 * GetNumeratorType, which turns the numeric type into the measure type expected in a unit's
 * numerator; Monetary and PerShare both map to Currency, so the numeric type is still needed to
 * tell them apart.
 */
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

    /// <summary>
    /// Holds only the settings service; GetXbrlUnit reads the currency and unit lists from it on
    /// each call.
    /// </summary>
    internal sealed class XbrlUnitByDataObjectTypeDetector : IXbrlUnitByDataObjectTypeDetector
    {
        private readonly Services.Contracts.IReportingSettingsService _reportingSettingsService;

        public XbrlUnitByDataObjectTypeDetector(Services.Contracts.IReportingSettingsService reportingSettingsService)
        {
            Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();

            _reportingSettingsService = reportingSettingsService;
        }

        /// <summary>
        /// NotSet has no unit and returns null. Pure, Shares and Other pick the first unit whose
        /// numerator type matches. First throws when the settings list holds no matching unit.
        /// </summary>
        public XbrlUnit GetXbrlUnit(NumericTypeEnum numericType) =>
        numericType switch
        {
            NumericTypeEnum.NotSet => null,
            NumericTypeEnum.Monetary => _reportingSettingsService.CurrentCurrency,
            NumericTypeEnum.PerShare => _reportingSettingsService.Units.First(u => u.IsDivide &&
                                                                                                u.Numerator.Value == _reportingSettingsService.CurrentCurrency.Numerator.Value &&
                                                                                                u.Denominator.Type == MeasureType.Shares),
            NumericTypeEnum.Pure or
            NumericTypeEnum.Shares or
            NumericTypeEnum.Other => _reportingSettingsService.Units.First(u => u.Numerator.Type == GetNumeratorType(numericType)),
            _ => throw new ArgumentOutOfRangeException("Unknown NumericTypeEnum value " + numericType.ToString())

        };

        /// <summary>
        /// Returns the units offered for a numeric type.
        /// </summary>
        public IReadOnlyCollection<XbrlUnit> GetXbrlUnits(IReadOnlyCollection<XbrlUnit> units, NumericTypeEnum numericType)
        {
            // An unknown numeric type throws inside GetNumeratorType before this switch runs. Pure
            // keeps active non-divide units with a Pure numerator. PerShare keeps active
            // currency-over-shares units of any currency, while GetXbrlUnit requires the current
            // currency. Other keeps each unit whose numerator is active or of type Other, so
            // active currencies and shares appear too, sorted by name.
            MeasureType numeratorType = GetNumeratorType(numericType);

            // The pattern with the when guard lets Currency through only for Monetary, while Pure
            // and Shares always pass. PerShare also maps to Currency, fails that guard, and falls
            // to the divide-unit case below.
            return numeratorType switch
            {
                MeasureType.NotSet => CollectionEx.Empty<XbrlUnit>(),
                MeasureType.Currency or
                MeasureType.Pure or
                MeasureType.Shares when numeratorType != MeasureType.Currency ||
                                                   numericType is NumericTypeEnum.Monetary
                => units.Where(u => u.Numerator.Type == numeratorType && u.Numerator.InActiveList && !u.IsDivide)
                        .ToReadOnly(),
                MeasureType.Currency when numericType is NumericTypeEnum.PerShare
                => units.Where(u => u.IsDivide && u.Numerator.Type == MeasureType.Currency && u.Numerator.InActiveList && 
                                    u.Denominator.Type == MeasureType.Shares)
                        .ToReadOnly(),
                MeasureType.Other
                => units.Where(u => u.Numerator.InActiveList || u.Numerator.Type == MeasureType.Other)
                        .OrderBy(u => u.Name)
                        .ToReadOnly(),
                _ => throw new ArgumentOutOfRangeException($"Unknown '{numeratorType}' measure type")
            };
        }

        /// <summary>
        /// Monetary and PerShare share Currency here, which is why both GetXbrlUnit and
        /// GetXbrlUnits also look at the numeric type; an undefined enum value throws at this
        /// point.
        /// </summary>
        private static MeasureType GetNumeratorType(NumericTypeEnum numericType) =>
        numericType switch
        {
            NumericTypeEnum.NotSet => MeasureType.NotSet,
            NumericTypeEnum.Monetary => MeasureType.Currency,
            NumericTypeEnum.PerShare => MeasureType.Currency,
            NumericTypeEnum.Pure => MeasureType.Pure,
            NumericTypeEnum.Shares => MeasureType.Shares,
            NumericTypeEnum.Other => MeasureType.Other,
            _ => throw new ArgumentOutOfRangeException($"Unknown '{numericType}' numeric type")
        };
    }
}
