/*
 * Reflection helpers that find properties and methods by name, non-public ones included, and throw
 * InvalidOperationException instead of returning null when nothing matches. A property is read
 * either once through GetInstancePropertyValue or through a getter delegate built by
 * GetPropertyGetter that can be called repeatedly.
 */
namespace Common.Extensions
{
    using System;
    using System.Reflection;

    public static class ObjectEx
    {
        public static T GetInstancePropertyValue<T>(this object obj, string propertyName)
        {
            // Looks on the runtime type of obj, so a property declared on a derived class is found
            // even when obj is passed as its base.
            PropertyInfo property = obj.GetType().GetProperty(
                                        propertyName,
                                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ??
                                    throw new InvalidOperationException($"Property '{propertyName}' was not found");
            // The cast throws when the value is not a T. A null value fails when T is a
            // non-nullable value type.
            return (T)property.GetValue(obj, null);
        }

        public static Func<TObject, TValue> GetPropertyGetter<TObject, TValue>(string propertyName)
        {
            PropertyInfo property = typeof(TObject).GetProperty(
                                        propertyName,
                                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ??
                                    throw new InvalidOperationException($"Property '{propertyName}' was not found");
            // Passing true also returns a non-public getter. A set-only property gives null here,
            // and CreateDelegate then throws.
            MethodInfo getMethod = property.GetGetMethod(true);
            // The delegate is open-instance: the getter's implicit this becomes the TObject
            // argument. TValue must be compatible with the property type, or CreateDelegate
            // throws.
            return (Func<TObject, TValue>)Delegate.CreateDelegate(typeof(Func<TObject, TValue>), getMethod);
        }

        public static MethodInfo GetInstanceMethod(this object obj, string methodName, params Type[] types)
        {
            return GetMethod(
                obj.GetType(),
                methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                types);
        }

        public static MethodInfo GetStaticMethod(this Type type, string methodName, params Type[] types)
        {
            return GetMethod(type, methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, types);
        }

        private static MethodInfo GetMethod(Type type, string methodName, BindingFlags bindingFlags, params Type[] types)
        {
            // Matches the exact parameter type list, so an empty types array selects only the
            // parameterless overload.
            return type.GetMethod(methodName, bindingFlags, null, CallingConventions.Standard, types, null)
                   ?? throw new InvalidOperationException($"Method '{methodName}' was not resolved.");
        }
    }
}
