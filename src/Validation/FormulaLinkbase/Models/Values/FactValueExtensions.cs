/*
 * Flattens any formula value either into the fact ids it came from or into the text of its values,
 * recursing through sets and resolving fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal static class FactValueExtensions
	{
		public static IEnumerable<string> GetInvolvedFactIds(this FactValueBase value)
		{
			switch (value)
			{
				// The constant case must stay ahead of the unguarded one, so FactId.Value is read
				// only when an id exists; fallback values contribute no fact ids.
				case ISingularValue singularValue when singularValue.IsConstant:
					return Enumerable.Empty<string>();
				case ISingularValue singularValue:
					return singularValue.FactId.Value.Yield();
				case FactValueSet valueSet: 
					return valueSet.Values.SelectMany(GetInvolvedFactIds);
				case FallbackValue fallbackValue:
					return Enumerable.Empty<string>();
				default:
					throw new ArgumentOutOfRangeException($"Unknown '{value.GetType().Name}' fact value type");
			}
		}

		public static IEnumerable<string> GetActualValue(this FactValueBase value)
		{
			switch (value)
			{
				case ISingularValue singularValue:
					return singularValue.GetValueString().Yield();
				case FactValueSet valueSet: 
					return valueSet.Values.SelectMany(GetActualValue);
                // A fallback is resolved first, so an empty-sequence fallback yields no strings at
                // all.
                case FallbackValue fallbackValue:
                    return GetActualValue(fallbackValue.GetFallBackValue());

                default:
					throw new ArgumentOutOfRangeException($"Unknown '{value.GetType().Name}' fact value type");
			}
		}
	}
}
