/*
 * Keeps facts whose data type equals a configured type name. When the filter is not strict, it
 * also keeps facts whose type derives from one of five known base types. A complement filter
 * inverts the result. Each fact is tested by DoesFactSatisfyFilter, and the result passes through
 * InvertIfComplement. CoverAspect covers the concept aspect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Data;
using Common.Extensions;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Filters
{
    internal sealed class ConceptDataTypeFilter : AspectCoveringFilterBase
    {
        private readonly string _typeName;
        private readonly bool _isStrict;
        private readonly bool _isComplement;

        public ConceptDataTypeFilter(string typeName, bool isStrict, bool shouldCoverAspect, bool isComplement)
            : base(shouldCoverAspect, false)
        {
            _typeName = typeName;
            _isStrict = isStrict;
            _isComplement = isComplement;
        }

        protected override IEnumerable<IXbrlFact> FilterImpl(IEnumerable<IXbrlFact> facts, FactFilteringContext context)
        {
            // Where is lazy, so an unknown base type only throws once the returned sequence is
            // enumerated, not when FilterImpl is called.
            return facts.Where(f => DoesFactSatisfyFilter(f).Into(InvertIfComplement));
        }

        protected override void CoverAspect(AspectCoveringContext context)
        {
            context.CoverAspect(Aspect.Concept);
        }

        private bool DoesFactSatisfyFilter(IXbrlFact fact)
        {
            // The derived-type check runs only when the exact match fails and the filter is
            // non-strict. A strict filter therefore never reaches the switch below and accepts any
            // configured type name.
            return fact.XbrlType == _typeName || (!_isStrict && IsDerivedType(fact.XbrlType));
        }

        private bool IsDerivedType(string typeToCheck)
        {
            switch (_typeName)
            {
                case "xs:decimal":
                    return XbrliItemTypeNames.IsDecimalBased(typeToCheck);
                case "xbrli:monetaryItemType":
                    return XbrliItemTypeNames.IsMonetaryBased(typeToCheck);
                case "xbrli:fractionItemType":
                    return XbrliItemTypeNames.IsFractionBased(typeToCheck);
                case "num:percentItemType":
                    return XbrliItemTypeNames.IsPercentBased(typeToCheck);
                case "xs:string":
                    return XbrliItemTypeNames.IsStringBased(typeToCheck);
                default:
                    // Non-strict filters support only the five base names above. Any other
                    // configured name fails on the first fact that isn't an exact match.
                    throw new InvalidOperationException("Unknown base type name in non strict ConceptDataTypeFilter: " + _typeName);
            }
        }

        private bool InvertIfComplement(bool value)
        {
            return !_isComplement ? value : !value;
        }
    }
}
