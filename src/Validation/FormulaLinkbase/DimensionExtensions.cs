/*
 * Extension helpers that turn a dimension reference into its string value and check whether a
 * fact's scenario holds a typed dimension of a given name; only typed references need the
 * document, which supplies the stored typed item.
 */
using System;
using Data;

namespace Validation.FormulaLinkbase
{
    internal static class DimensionExtensions
    {
        public static string GetValue(this BaseDomainMemberReference dimension, IRatDocument document)
        {
            // Cases are tested in order, so a choice reference returns its Dimension even if it
            // would also match the explicit case; a null argument matches no case and fails in the
            // default branch when GetType is called on it.
            switch (dimension)
            {
                case ChoiceExplicitDomainMemberReference choice:
                    return choice.Dimension;
                case ExplicitDomainMemberReference explicitDomainMemberReference:
                    return explicitDomainMemberReference.Member;
                case TypedDomainMemberReference typed:
                    // Overload resolution picks the more specific typed overload below, so this is
                    // not a recursive call.
                    return GetValue(typed, document);
                default:
                    throw new InvalidOperationException(
                        $"Unknown '{dimension.GetType().Name}' dimension type");
            }
        }

        public static string GetValue(this TypedDomainMemberReference typedDimensionReference, IRatDocument document)
        {
            return GetTypedDimensionItem(typedDimensionReference.TypedReferenceObjectId, document).ElementValue;
        }

        public static bool DoesContainTypedDimension(this IXbrlFact fact, string dimension)
        {
            for (var i = 0; i < fact.ScenarioContent.Count; i++)
            {
                var t = fact.ScenarioContent[i];
                if (!(t is TypedDomainMemberReference))
                {
                    continue;
                }

                // Explicit references with the same dimension name were skipped above; the name
                // comparison is ordinal and case-sensitive.
                if (string.Equals(t.Dimension, dimension, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        private static ITypedDomainItem GetTypedDimensionItem(Guid typedDimensionItemId, IRatDocument document)
        {
            return document.TypedDomainItems.FindWithoutBlockingAccessToItems(typedDimensionItemId);
        }
    }
}
