// Stands in for Omu.ValueInjecter's FlatLoopInjection (not served by any registry here): fills
// each writable target property from the source property of that name, or from a nested source
// property whose path spells it (target PageNumberSettingsStartAt <- source PageNumberSettings.StartAt).
using System;
using System.Reflection;

namespace Omu.ValueInjecter.Injections
{
    public class FlatLoopInjection : IValueInjection
    {
        public object Map(object source, object target)
        {
            foreach (var targetProp in Props.Writable(target.GetType()))
            {
                if (TryGetFlatValue(source, targetProp.Name, targetProp, out var value))
                {
                    targetProp.SetValue(target, value);
                }
            }

            return target;
        }

        /// <summary>
        /// Whether prop of the current source object gives the target's value, upn being the part of
        /// the target's name not yet matched by the properties walked through.
        /// </summary>
        protected virtual bool Match(string upn, PropertyInfo prop, PropertyInfo targetProp)
        {
            return upn == prop.Name && prop.PropertyType == targetProp.PropertyType;
        }

        private bool TryGetFlatValue(object source, string upn, PropertyInfo targetProp, out object value)
        {
            foreach (var prop in Props.Readable(source.GetType()))
            {
                if (Match(upn, prop, targetProp))
                {
                    value = prop.GetValue(source);
                    return true;
                }

                if (upn.Length > prop.Name.Length && upn.StartsWith(prop.Name, StringComparison.Ordinal))
                {
                    var nested = prop.GetValue(source);
                    if (nested != null && TryGetFlatValue(nested, upn.Substring(prop.Name.Length), targetProp, out value))
                    {
                        return true;
                    }
                }
            }

            value = null;
            return false;
        }
    }
}
