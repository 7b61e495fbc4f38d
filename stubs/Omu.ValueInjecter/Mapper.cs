// Stands in for Omu.ValueInjecter's Mapper (not served by any registry here): maps added for a
// source type and result type, else a new result filled by InjectFrom.
using System;
using System.Collections.Concurrent;

namespace Omu.ValueInjecter
{
    public static class Mapper
    {
        private static readonly ConcurrentDictionary<Tuple<Type, Type>, Func<object, object>> Maps =
            new ConcurrentDictionary<Tuple<Type, Type>, Func<object, object>>();

        /// <summary>Adds (or replaces) the map used for a source of type TSource asked for as TResult.</summary>
        public static void AddMap<TSource, TResult>(Func<TSource, TResult> map)
        {
            Maps[Tuple.Create(typeof(TSource), typeof(TResult))] = source => map((TSource)source);
        }

        /// <summary>
        /// Runs the map added for the source's runtime type and TResult; without one, creates a
        /// TResult and copies the matching properties into it.
        /// </summary>
        public static TResult Map<TResult>(object source, object tag = null)
        {
            if (Maps.TryGetValue(Tuple.Create(source.GetType(), typeof(TResult)), out var map))
            {
                return (TResult)map(source);
            }

            var result = Activator.CreateInstance<TResult>();
            result.InjectFrom(source);
            return result;
        }
    }
}
