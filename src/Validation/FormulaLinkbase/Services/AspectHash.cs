/*
 * Builds a string key for a fact from the aspects that a variable leaves uncovered, so facts with
 * equal uncovered values produce equal keys. Dimensions are appended first, then the other
 * aspects, each in the container's enumeration order, and the values are concatenated without
 * separators. The document in the filtering context supplies dimension and period text, and the
 * rest comes straight from the fact.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Data;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Variables;

namespace Validation.FormulaLinkbase.Services
{
    internal static class AspectHash
    {
        public static string GetUncoveredAspectsHash(
            (IXbrlFact fact, FactVariable) factWithVariable,
            FactFilteringContext context,
            UncoveredAspectContainer uncoveredAspectContainer)
        {
            var buffer = new StringBuilder();
            AddUncoveredDimensions(buffer, uncoveredAspectContainer.Dimensions, factWithVariable.fact, context);
            AddUncoveredAspects(buffer, uncoveredAspectContainer.Aspects, factWithVariable.fact, context);

            return buffer.ToString();
        }

        private static void AddUncoveredDimensions(
            StringBuilder buffer,
            IEnumerable<string> dimensions,
            IXbrlFact fact,
            FactFilteringContext context)
        {
            foreach (var dimension in dimensions)
            {
                AddDimension(buffer, dimension, fact, context);
            }
        }

        private static void AddDimension(
            StringBuilder buffer,
            string dimension,
            IXbrlFact fact,
            FactFilteringContext context)
        {
            // The dimension name is appended even when the fact has no value for it, so a fact
            // lacking dimension d adds just "d" while one with member m adds "dm".
            buffer.Append(dimension);
            var value = context.Document.TryGetDimensionValueForFact(fact, dimension);
            if (value != null)
            {
                buffer.Append(value);
            }
        }

        private static void AddUncoveredAspects(
            StringBuilder buffer,
            IEnumerable<Aspect> aspects,
            IXbrlFact fact,
            FactFilteringContext context)
        {
            foreach (var aspect in aspects)
            {
                AddUncoveredAspect(buffer, aspect, fact, context);
            }
        }

        private static void AddUncoveredAspect(
            StringBuilder buffer,
            Aspect aspect,
            IXbrlFact fact,
            FactFilteringContext context)
        {
            // Only these four aspects are supported; any other value throws instead of being
            // ignored, so a new aspect needs its own case here.
            switch (aspect)
            {
                case Aspect.Concept:
                    AddConceptValue(buffer, fact);
                    break;
                case Aspect.EntityIdentifier:
                    AddEntityValue(buffer, fact);
                    break;
                case Aspect.Period:
                    AddPeriodValue(buffer, fact, context);
                    break;
                case Aspect.Unit:
                    TryAddUnitValue(buffer, fact);
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown Aspect type {aspect}.");
            }
        }

        private static void AddConceptValue(StringBuilder buffer, IXbrlFact fact)
        {
            buffer.Append(fact.FactName);
            buffer.Append(fact.XbrlType);
            // Period type is part of the concept key, so the same concept reported as instance and
            // as duration gives different keys.
            buffer.Append(fact.PeriodReference.Type);
        }

        private static void AddEntityValue(StringBuilder buffer, IXbrlFact fact)
        {
            buffer.Append(fact.EntityRef);
        }

        private static void AddPeriodValue(StringBuilder buffer, IXbrlFact fact, FactFilteringContext context)
        {
            buffer.Append(context.Document.GetPeriodValueStringByPeriod(fact.PeriodReference));
        }

        private static void TryAddUnitValue(StringBuilder buffer, IXbrlFact fact)
        {
            // A fact without a unit adds nothing, so it keys the same as any other unitless fact
            // whose remaining aspects are equal.
            if (fact.UnitRef == null)
            {
                return;
            }
            buffer.Append(fact.UnitRef);
        }
    }
}
