/*
 * Picks the XBRL unit for a numeric type or for a tag by delegating to two detectors: a type-based
 * detector for everything non-monetary, and a currency detector driven by the tag's domain members
 * for monetary values. GetUnitsForType passes a supplied unit collection and the type straight to
 * the type-based detector.
 */
using EnsureThat;
using System.Collections.Generic;
using Data;
using Tagging.Contracts.Units;

namespace Tagging.Units
{
    internal sealed class TagUnitService : ITagUnitService
    {
        private readonly IXbrlUnitByDataObjectTypeDetector _xbrlUnitByDataObjectTypeDetector;
        private readonly ICurrencyByMonetaryTagDetector _currencyByMonetaryTagDetector;

        public TagUnitService(IXbrlUnitByDataObjectTypeDetector xbrlUnitByDataObjectTypeDetector, ICurrencyByMonetaryTagDetector currencyByMonetaryTagDetector)
        {
            Ensure.That(xbrlUnitByDataObjectTypeDetector, nameof(xbrlUnitByDataObjectTypeDetector)).IsNotNull();
            Ensure.That(currencyByMonetaryTagDetector, nameof(currencyByMonetaryTagDetector)).IsNotNull();

            _xbrlUnitByDataObjectTypeDetector = xbrlUnitByDataObjectTypeDetector;
            _currencyByMonetaryTagDetector = currencyByMonetaryTagDetector;
        }

        public XbrlUnit GetUnitForType(NumericTypeEnum numericType)
        {
            return _xbrlUnitByDataObjectTypeDetector.GetXbrlUnit(numericType);
        }

        /// <summary>
        /// Monetary tags skip the type-based detector entirely, so their unit depends only on the
        /// domain members passed in; for other types the members are unused.
        /// </summary>
        public XbrlUnit GetUnitForTag(NumericTypeEnum numericType, IEnumerable<BaseDomainMemberReference> domainMembers)
        {
            if (numericType != NumericTypeEnum.Monetary)
            {
                return _xbrlUnitByDataObjectTypeDetector.GetXbrlUnit(numericType);
            }

            return _currencyByMonetaryTagDetector.GetCurrency(domainMembers);
        }

        public IReadOnlyCollection<XbrlUnit> GetUnitsForType(NumericTypeEnum numericType, IReadOnlyCollection<XbrlUnit> units)
        {
            return _xbrlUnitByDataObjectTypeDetector.GetXbrlUnits(units, numericType);
        }
    }
}
