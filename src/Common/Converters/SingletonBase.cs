/*
 * Gives each type T one lazily created shared instance through Current, which the markup
 * extensions return; Lazy's default mode builds it once even under concurrent access.
 */
using System;

namespace Common.Converters
{
    public abstract class SingletonBase<T> where T : new()
    {
        protected SingletonBase()
        {
        }

        private static readonly Lazy<T> Instance = new Lazy<T>(() => Activator.CreateInstance<T>());

        public static T Current => Instance.Value;
    }
}
