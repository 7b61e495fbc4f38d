/*
 * Preserves the numeric values of tag anchors across a rewrite of those anchors. InitCache
 * evaluates each numeric anchor's actual value and rounding adjustment and stores them keyed by
 * anchor Id, replacing any earlier cache. RestoreCachedValues then writes those values back into
 * anchors with matching Ids: it applies the sign and source scale, converts the result back to the
 * cached value's runtime type and formats it for the invariant culture. The cache field is state
 * shared between the two calls, so InitCache must run first.
 */
namespace DocumentSegments.Services.Content.UpdateHadlers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using Data;

    using Data.Enums;
    using Data.Interfaces;

    using DocumentSegments.Services.Content.UpdateHadlers.Interfaces;

    using EnsureThat;
    using global::Services.Contracts.Data;
    using global::Services.Contracts.Validation;

    internal sealed class NumericAnchorValuesCache : INumericAnchorValuesCache
    {
        /// <summary>
        /// Null until InitCache runs; each InitCache call replaces it with a new dictionary.
        /// </summary>
        private IDictionary<string, NumericInformation> _numericInformationCache;

        private readonly IValidationService _validationService;
        private readonly IDataService _dataService;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericAnchorValuesCache"/> class.
        /// </summary>
        /// <param name="validationService">A value validation service.</param>
        /// <param name="dataService">A data service used to work with different formats of data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="validationService"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="dataService"/> is <c>null</c>.</exception>
        public NumericAnchorValuesCache(IValidationService validationService, IDataService dataService)
        {
            EnsureArg.IsNotNull(validationService, nameof(validationService));
            EnsureArg.IsNotNull(dataService, nameof(dataService));

            _validationService = validationService;
            _dataService = dataService;
        }

        public void InitCache(IEnumerable<ITagAnchor> anchors, IXbrlTagsRepository tagsRepository)
        {
            EnsureArg.IsNotNull(anchors, nameof(anchors));
            EnsureArg.IsNotNull(tagsRepository, nameof(tagsRepository));

            // The query is lazy and runs when ToDictionary enumerates it; only anchors whose tag
            // data type the validation service reports as numeric are kept.
            var anchorsValues = from a in anchors
                                where _validationService.GetTagDataType(a.Data.Type) == DataType.Numeric
                                select new
                                {
                                    AnchorId = a.Id,
                                    AnchorInformation = new NumericInformation(GetAnchorValue(a, tagsRepository), a.Data.RoundingAdjustment),
                                };

            // ToDictionary throws ArgumentException if two numeric anchors share an Id.
            _numericInformationCache = anchorsValues.ToDictionary(nv => nv.AnchorId, nv => nv.AnchorInformation);
        }

        public void RestoreCachedValues(IEnumerable<ITagAnchor> anchors)
        {
            EnsureArg.IsNotNull(anchors, nameof(anchors));

            foreach (var anchor in anchors)
            {
                TryUpdateAnchorValue(anchor);
            }
        }

        private IComparable GetAnchorValue(ITagAnchor tagAnchor, IXbrlTagsRepository tagsRepository)
        {
            IXbrlTag xbrlTag = null;
            // Only the first tag is looked up; with no tags, or when TryFind returns null, the
            // taxonomy id passed on is null.
            if (tagAnchor.Tags.Any())
            {
                xbrlTag = tagsRepository.TryFind(tagAnchor.Tags.First());
            }

            return _validationService.GetXbrlActualValue(tagAnchor.Data, xbrlTag?.TaxonomyId, false, false, false);
        }

        private void TryUpdateAnchorValue(ITagAnchor anchor)
        {
            NumericInformation cachedNumericInformation;
            // Anchors that were not numeric, or were not present when the cache was built, are
            // left unchanged.
            if (!_numericInformationCache.TryGetValue(anchor.Id, out cachedNumericInformation))
            {
                return;
            }

            // The adjustment is zeroed before restoring, so if RestoreCachedValue throws, the
            // anchor keeps zero; on success the cached adjustment overwrites it.
            ClearRoundingAdjustment(anchor);
            RestoreCachedValue(anchor.Data, cachedNumericInformation);
        }

        private static void ClearRoundingAdjustment(ITagAnchor anchor)
        {
            anchor.Data.RoundingAdjustment = 0;
        }

        private void RestoreCachedValue(IGenericDataObject data, NumericInformation cachedNumericInformation)
        {
            decimal decimalValue;
            try
            {
                decimalValue = Convert.ToDecimal(cachedNumericInformation.Value);
            }
            catch (Exception ex)
            {
                // Conversion failures are rethrown as InvalidOperationException, with the inner
                // message folded into the text.
                throw new InvalidOperationException("Cached value cannot be converted to decimal: " + ex.Message);
            }

            var sign = data.ReverseValueSignage ? -1 : 1;

            // Applies the sign first, then divides by ten to the power of the source scale. For
            // example, a cached 1500 with SourceScale 3 and ReverseValueSignage set gives -1 *
            // 1500 / 1000 = -1.5. SourceScale must have a value, since Value is read directly.
            decimalValue = sign * decimalValue / Convert.ToDecimal(Math.Pow(10, data.SourceScale.Value));

            // Converting back to the cached runtime type means a cached decimal yields a decimal
            // string, a cached double a double string, and so on.
            var actualValue = GetRestoredActualValue(decimalValue, cachedNumericInformation.Value.GetType());

            data.Value = ConvertValueToDefaultCulture(data, actualValue);
            data.RoundingAdjustment = cachedNumericInformation.RoundingAdjustment;
        }

        private string ConvertValueToDefaultCulture(IGenericDataObject data, string restoredActualValue)
        {
            return _dataService.GetFormatCultureBasedValue(CultureInfo.InvariantCulture.Name, data.Type, restoredActualValue);
        }

        private string GetRestoredActualValue(decimal decimalValue, Type type)
        {
            // Looks up Convert.To{TypeName}(object) by the type's name, such as ToDecimal for
            // Decimal; a type with no such method leads to the exception below.
            var convertMethod = typeof(Convert).GetMethod("To" + type.Name, new[] { typeof(object) });
            var culture = CultureInfo.InvariantCulture;
            var toStringMethod = type.GetMethod("ToString", new[] { typeof(IFormatProvider) });

            if (convertMethod == null)
            {
                throw new InvalidOperationException("Cannot obtain Convert method to invoke for type " + type.Name);
            }

            var changedType = Convert.ChangeType(convertMethod.Invoke(null, new object[] { decimalValue }), type);

            // Prefers ToString(IFormatProvider) with the invariant culture, so 1.5m becomes "1.5"
            // whatever the thread culture; otherwise it falls back to the parameterless ToString.
            return toStringMethod != null ? toStringMethod.Invoke(changedType, new object[]{culture}) as string : changedType.ToString();
        }

        private class NumericInformation
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="NumericInformation"/> class.
            /// </summary>
            /// <param name="value">The numeric value.</param>
            /// <param name="roundingAdjustment">The rounding adjustment value.</param>
            public NumericInformation(IComparable value, int roundingAdjustment)
            {
                Value = value;
                RoundingAdjustment = roundingAdjustment;
            }

            public IComparable Value { get; }

            public int RoundingAdjustment { get; }
        }
    }
}
