using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Essbase
{
    /// <summary>
    /// Кэш (расширенная) измерений essbase файла
    /// </summary>
    public sealed class EssbaseDimensionCache : IReadOnlyCollection<EssbaseDimension>
    {
        private readonly IReadOnlyCollection<EssbaseDimension> _dimensions;

        private readonly IReadOnlyDictionary<string, EssbaseDimension> _dimensionByUniqueName;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="dimensions">Расширенные измерения essbase файла.</param>
        /// <remarks>
        /// Избегать использования ленивых вычислений при работе с источниками.
        /// </remarks>
        public EssbaseDimensionCache(IEnumerable<EssbaseDimension> dimensions)
        {
            // The source is read once here, so a lazy query against the server is not enumerated
            // again on each pass over the cache.
            _dimensions =
                dimensions.
                ToList();

            // ToDictionary throws if two dimensions share a unique name or a unique name is null,
            // so such input fails at construction.
            _dimensionByUniqueName =
                _dimensions.
                ToDictionary(d => d.CustomDimension.UniqueName);
        }

        /// <summary>
        /// Выбор не null расширенного измерения по уникальному имени
        /// </summary>
        /// <param name="uniqueName">Уникальное имя измерения.</param>
        public EssbaseDimension GetByUniqueName(string uniqueName)
        {
            // Use this where a missing dimension is a programming error; the message names the
            // unique name that was looked up.
            return
                TryGetByUniqueName(uniqueName) ??
                throw new System.InvalidOperationException("Can't find dimension by UniqueName=" + uniqueName);
        }

        /// <summary>
        /// Выбор расширенного измерения по уникальному имени (или null)
        /// </summary>
        /// <param name="uniqueName">Уникальное имя измерения.</param>
        public EssbaseDimension TryGetByUniqueName(string uniqueName)
        {
            // Unique-name lookup uses the dictionary's default comparer, so it is case-sensitive;
            // a null name throws instead of returning null.
            return _dimensionByUniqueName.TryGetValue(uniqueName, out EssbaseDimension d) ? d : null;
        }

        /// <inheritdoc />
        public IEnumerator<EssbaseDimension> GetEnumerator()
        {
            return _dimensions.GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <inheritdoc />
        public int Count => _dimensions.Count;

        /// <summary>
        /// Empty dimension cache
        /// </summary>
        public static EssbaseDimensionCache Empty { get; } = new EssbaseDimensionCache(Enumerable.Empty<EssbaseDimension>());
    }
}
