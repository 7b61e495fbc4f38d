/*
 * Wraps the base mapping lookups in ConcurrentDictionary caches, so each entity, period, unit or
 * mapped value is resolved once per key. Each override reads its key, tries its cache, and on a
 * miss calls the base and stores the answer with TryAdd. The document is part of no key and
 * entries are never removed, so an instance keeps its first answers. When two threads miss the
 * same key, both compute, TryAdd keeps the first result, and each thread returns its own.
 */
using System;
using System.Collections.Concurrent;

using Data;
using Data.Enums;
using Data.Interfaces;

using DataAdaptors.Common.Contracts;

namespace Services.Contracts.Mapping
{
    public sealed class ConcurrentCachingMappingFinder : MappingFinder
    {
        /// <summary>
        /// Applied to non-empty adaptor values just before caching; a null constructor argument
        /// becomes the identity function.
        /// </summary>
        private readonly Func<string, string> _valueDecorator;
        /// <summary>
        /// The key includes the connection's UniqueId, so the same source value under two
        /// connections is cached twice; the connection must be non-null.
        /// </summary>
        private readonly ConcurrentDictionary<(MappingIdentifierType type, string connectionId, string sourceValue), MappedValue> _mappedValueByArgs = new ConcurrentDictionary<(MappingIdentifierType type, string connectionId, string sourceValue), MappedValue>();
        private readonly ConcurrentDictionary<string, string> _entityIdentifierByEntityId = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> _unitValueByUnitId = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, XbrlPeriod> _periodCategoryClosingByPeriodId = new ConcurrentDictionary<string, XbrlPeriod>();

        public ConcurrentCachingMappingFinder(Func<string, string> valueDecorator = null) => this._valueDecorator = valueDecorator ?? (s => s);

        public override string GetEntityIdentifier(IGenericDataObject dataObject, IRatDocument document)
        {
            string entityId = dataObject.TaggingContext.EntityId;
            // A null EntityId makes the dictionary throw ArgumentNullException, and the same holds
            // for null period and unit ids.
            if (!this._entityIdentifierByEntityId.TryGetValue(entityId, out string entityIdentifier))
            {
                entityIdentifier = base.GetEntityIdentifier(dataObject, document);
                this._entityIdentifierByEntityId.TryAdd(entityId, entityIdentifier);
            }

            return entityIdentifier;
        }

        public override XbrlPeriod GetPeriodCategoryClosing(IGenericDataObject dataObject, IRatDocument document)
        {
            string periodId = dataObject.TaggingContext.PeriodId;
            if (!this._periodCategoryClosingByPeriodId.TryGetValue(periodId, out XbrlPeriod periodCategoryClosing))
            {
                periodCategoryClosing = base.GetPeriodCategoryClosing(dataObject, document);
                this._periodCategoryClosingByPeriodId.TryAdd(periodId, periodCategoryClosing);
            }

            return periodCategoryClosing;
        }

        public override string GetUnitValue(IGenericDataObject dataObject, IRatDocument document)
        {
            var unitId = dataObject.TaggingContext.UnitId;
            if (!this._unitValueByUnitId.TryGetValue(unitId, out string unitValue))
            {
                unitValue = base.GetUnitValue(dataObject, document);
                this._unitValueByUnitId.TryAdd(unitId, unitValue);
            }

            return unitValue;
        }

        public override MappedValue GetMappedValue(IMappingService mappingService, MappingIdentifierType mappingType, IGenericDataConnection selectedConnection, string sourceValue)
        {
            var key = (mappingType, selectedConnection.UniqueId, sourceValue);
            if (!this._mappedValueByArgs.TryGetValue(key, out MappedValue mappedValue))
            {
                var value = base.GetMappedValue(mappingService, mappingType, selectedConnection, sourceValue);
                // Null or empty adaptor values skip the decorator; for example, s => s.ToUpper()
                // turns "eur" into "EUR" but leaves "" as is.
                if (!string.IsNullOrEmpty(value.AdaptorValue))
                {
                    value.AdaptorValue = this._valueDecorator(value.AdaptorValue);
                }

                // When TryAdd succeeds, the cached instance is also the one returned, so a caller
                // that sets AdaptorValue changes later cache hits.
                this._mappedValueByArgs.TryAdd(key, mappedValue = new MappedValue(sourceValue, value.AdaptorValue));
            }

            return mappedValue;
        }
    }
}
