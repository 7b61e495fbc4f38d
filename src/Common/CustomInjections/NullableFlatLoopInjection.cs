using System.Reflection;
using JetBrains.Annotations;
using Omu.ValueInjecter.Injections;

namespace Common.CustomInjections
{
    /// <summary>
    /// Performs flat-loop loop but takes into account nullable types
    /// </summary>
    [UsedImplicitly]
    public class NullableFlatLoopInjection : FlatLoopInjection
    {
        /// <summary>
        /// Verifies whether types match
        /// </summary>
        /// <param name="upn">Property name</param>
        /// <param name="prop">Property info</param>
        /// <param name="target">Target property info</param>
        /// <returns>Types match?</returns>
        protected override bool Match(string upn, PropertyInfo prop, PropertyInfo target)
        {
            // GetUnderlyingType returns null for non-nullable types. That null is why the last
            // check also tests propUnderlyingType != null.
            var propUnderlyingType = System.Nullable.GetUnderlyingType(prop.PropertyType);
            var targetUnderlyingType = System.Nullable.GetUnderlyingType(target.PropertyType);
            // Example: an int source matches an int? target, an int? source matches an int target,
            // and an int? source matches an int? target. int and long never match.
            var typeMatch = prop.PropertyType == target.PropertyType
                || prop.PropertyType == targetUnderlyingType
                || target.PropertyType == propUnderlyingType
                || propUnderlyingType != null && propUnderlyingType == targetUnderlyingType;
            // Name and type must both match. The non-short-circuit & gives the same result as &&.
            return upn == prop.Name & typeMatch;
        }
    }
}
