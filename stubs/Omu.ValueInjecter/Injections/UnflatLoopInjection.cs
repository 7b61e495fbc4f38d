// Stands in for Omu.ValueInjecter's UnflatLoopInjection (not served by any registry here): each
// source property fills the target property of that name, or the nested target property whose
// path spells it (source PageNumberSettingsStartAt -> target PageNumberSettings.StartAt); a null
// nested object on that path is created when its type can be.
using System;

namespace Omu.ValueInjecter.Injections
{
    public class UnflatLoopInjection : IValueInjection
    {
        public object Map(object source, object target)
        {
            foreach (var sourceProp in Props.Readable(source.GetType()))
            {
                SetUnflatValue(target, sourceProp.Name, sourceProp.PropertyType, () => sourceProp.GetValue(source));
            }

            return target;
        }

        private static bool SetUnflatValue(object target, string upn, Type type, Func<object> value)
        {
            foreach (var prop in Props.Readable(target.GetType()))
            {
                if (upn == prop.Name && prop.PropertyType == type && prop.GetSetMethod() != null)
                {
                    prop.SetValue(target, value());
                    return true;
                }

                if (upn.Length > prop.Name.Length && upn.StartsWith(prop.Name, StringComparison.Ordinal))
                {
                    var nested = prop.GetValue(target);
                    var created = nested == null && prop.GetSetMethod() != null && !prop.PropertyType.IsAbstract && prop.PropertyType.GetConstructor(Type.EmptyTypes) != null;
                    if (created)
                    {
                        nested = Activator.CreateInstance(prop.PropertyType);
                    }

                    if (nested != null && SetUnflatValue(nested, upn.Substring(prop.Name.Length), type, value))
                    {
                        if (created)
                        {
                            prop.SetValue(target, nested);
                        }

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
