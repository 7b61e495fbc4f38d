/*
 * Decides whether two facts agree on every aspect and dimension that the covering context leaves
 * uncovered, so facts can be grouped by those values. Equality first checks each uncovered aspect
 * in turn. It then requires the same set of uncovered dimension names, with equal values looked up
 * in the document. GetHashCode folds the same aspects and the sorted dimension values into one
 * number, so equal facts get equal hashes. The static Equals overload serves callers that have a
 * context and a document but no comparer instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class FactsByUncoveredAspectsComparer : IEqualityComparer<IXbrlFact>
    {
        /// <summary>
        /// Multiplier used to fold each part into the running hash. With seed 17, one uncovered
        /// aspect whose hash is h gives 17 * 23 + h = 391 + h.
        /// </summary>
        private const int HashCodeBase = 23;

        private readonly AspectCoveringContext _aspectCoveringContext;
        private readonly Document _document;

        public FactsByUncoveredAspectsComparer(AspectCoveringContext aspectCoveringContext, Document document)
        {
            _aspectCoveringContext = aspectCoveringContext;
            _document = document;
        }

        /// <summary>
        /// Skips the null checks done by the instance overload, so callers must pass non-null
        /// facts.
        /// </summary>
        public static bool Equals(IXbrlFact fact, IXbrlFact otherFact, AspectCoveringContext aspectCoveringContext, Document document)
        {
            return HaveSameUncoveredAspects(fact, otherFact, aspectCoveringContext, document);
        }

        public bool Equals(IXbrlFact fact, IXbrlFact otherFact)
        {
            if (fact == null)
            {
                throw new ArgumentNullException(nameof(fact), "[NullGuard] fact is null.");
            }

            if (otherFact == null)
            {
                throw new ArgumentNullException(nameof(otherFact), "[NullGuard] otherFact is null.");
            }

            return Equals(fact, otherFact, _aspectCoveringContext, _document);
        }

        public int GetHashCode(IXbrlFact fact)
        {
            if (fact == null)
            {
                throw new ArgumentNullException(nameof(fact), "[NullGuard] fact is null.");
            }

            var finalHashCode = 17;
            // Uncovered aspects come from the shared context, not from the fact, so both facts of
            // an equal pair fold the same aspects.
            foreach (var aspect in _aspectCoveringContext.GetUncoveredAspects())
            {
                finalHashCode = finalHashCode * HashCodeBase + GetAspectValueHashCode(fact, aspect);
            }

            // Dimension names are sorted, so two facts with the same uncovered dimensions in a
            // different scenario order still hash alike, matching the set comparison in Equals.
            foreach (var dimension in GetUncoveredDimensionNames(fact))
            {
                finalHashCode = finalHashCode * HashCodeBase + _document.GetDimensionValueForFact(fact, dimension).GetHashCode();
            }

            return finalHashCode;
        }

        private static bool HaveSameUncoveredAspects(IXbrlFact fact, IXbrlFact otherFact, AspectCoveringContext aspectCoveringContext, Document document)
        {
            // The && short-circuits: the document dimension lookups run only when every uncovered
            // aspect already matches.
            return aspectCoveringContext.GetUncoveredAspects().All(aspect => HaveSameUncoveredAspect(fact, otherFact, aspect))
                   && HasSameValuesForNonCoveredDimensions(fact, otherFact, aspectCoveringContext, document);
        }

        private static bool HaveSameUncoveredAspect(IXbrlFact fact, IXbrlFact otherFact, Aspect aspect)
        {
            switch (aspect)
            {
                case Aspect.Concept:
                    return HaveSameConceptAspectParts(fact, otherFact);
                case Aspect.EntityIdentifier:
                    return HaveSameEntity(fact, otherFact);
                case Aspect.Period:
                    return HaveSamePeriod(fact, otherFact);
                case Aspect.Unit:
                    return HaveSameUnit(fact, otherFact);
                default:
                    // Only the concept, entity identifier, period and unit aspects are handled;
                    // any other uncovered aspect throws during comparison.
                    throw new ArgumentOutOfRangeException("Unknown Aspect " + aspect);
            }
        }

        private static bool HaveSameConceptAspectParts(IXbrlFact fact, IXbrlFact otherFact)
        {
            // Concept equality also requires the same period type, so facts sharing a name but
            // differing in period type fall into separate groups.
            return fact.FactName == otherFact.FactName
                   && fact.XbrlType == otherFact.XbrlType
                   && fact.PeriodReference.Type == otherFact.PeriodReference.Type;
        }

        private static bool HaveSameEntity(IXbrlFact fact, IXbrlFact otherFact)
        {
            return fact.EntityRef == otherFact.EntityRef;
        }

        private static bool HaveSamePeriod(IXbrlFact fact, IXbrlFact otherFact)
        {   
            return fact.PeriodReference.Type == otherFact.PeriodReference.Type 
                && fact.PeriodReference.StartDate == otherFact.PeriodReference.StartDate 
                && fact.PeriodReference.EndDate == otherFact.PeriodReference.EndDate;
        }

        private static bool HaveSameUnit(IXbrlFact fact, IXbrlFact otherFact)
        {
            // A null and an empty unit reference count as equal to each other, so two facts
            // without a unit compare equal on this aspect.
            return HaveNoUnit(fact, otherFact) || fact.UnitRef == otherFact.UnitRef;
        }

        private static bool HaveNoUnit(IXbrlFact fact, IXbrlFact otherFact)
        {
            return string.IsNullOrEmpty(fact.UnitRef) && string.IsNullOrEmpty(otherFact.UnitRef);
        }

        private static bool HasSameValuesForNonCoveredDimensions(IXbrlFact fact, IXbrlFact otherFact, AspectCoveringContext aspectCoveringContext, Document document)
        {
            var nonCoveredDimensions = GetUncoveredDimensions(fact, aspectCoveringContext);
            // The uncovered dimension names must match as sets before any values are compared, so
            // a dimension present on only one fact makes the facts unequal.
            if (!nonCoveredDimensions.SetEquals(GetUncoveredDimensions(otherFact, aspectCoveringContext)))
            {
                return false;
            }

            return nonCoveredDimensions.All(dimension => HaveSameDimensionValues(fact, otherFact, dimension, document));
        }

        private static ISet<string> GetUncoveredDimensions(IXbrlFact fact, AspectCoveringContext aspectCoveringContext)
        {
            // Dimensions are taken from the fact's scenario content and narrowed by the context to
            // those not covered.
            return aspectCoveringContext.GetUncoveredDimensions(fact.ScenarioContent.Select(x => x.Dimension));
        }

        private static bool HaveSameDimensionValues(IXbrlFact fact, IXbrlFact otherFact, string dimension, Document document)
        {
            return document.GetDimensionValueForFact(fact, dimension) == document.GetDimensionValueForFact(otherFact, dimension);
        }

        private static int GetAspectValueHashCode(IXbrlFact fact, Aspect aspect)
        {
            switch (aspect)
            {
                case Aspect.Concept:
                    return GetConceptAspectPartsHashCode(fact);
                case Aspect.EntityIdentifier:
                    return fact.EntityRef.GetHashCode();
                case Aspect.Period:
                    // Only the start date is hashed. Equality also checks the type and end date,
                    // but periods that compare equal share a start date, so the hash stays
                    // consistent with Equals.
                    return fact.PeriodReference.StartDate.GetHashCode();
                case Aspect.Unit:
                    // Null and empty units both hash to 0, matching HaveNoUnit, which treats them
                    // as equal.
                    return string.IsNullOrEmpty(fact.UnitRef) ? 0 : fact.UnitRef.GetHashCode();
                default:
                    throw new ArgumentOutOfRangeException("Unknown Aspect " + aspect);
            }
        }

        private static int GetConceptAspectPartsHashCode(IXbrlFact fact)
        {
            // Weights the name by 529, the period type by 23 and the data type by 1. For example,
            // a name hash of 2, a period type hash of 1 and a data type hash of 5 give 2 * 529 + 1
            // * 23 + 5 = 1086.
            return fact.FactName.GetHashCode() * HashCodeBase * HashCodeBase
                 + fact.PeriodReference.Type.GetHashCode() * HashCodeBase
                 + fact.XbrlType.GetHashCode();
        }

        private IEnumerable<string> GetUncoveredDimensionNames(IXbrlFact fact)
        {
            return _aspectCoveringContext
                .GetUncoveredDimensions(fact.ScenarioContent.Select(x => x.Dimension))
                .OrderBy(d => d);
        }
    }
}
