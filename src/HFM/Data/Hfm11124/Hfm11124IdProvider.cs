/*
 * Gives numeric ids to 11124 dimensions and members, whose service objects carry only names or
 * text ids. Dimension ids are fixed in the constructor: the eight standard dimensions take 1 to 8
 * and custom dimensions follow in array order. Member ids come later through RegisterId and are
 * numbered after all dimension ids, so the two ranges never overlap. Lookups give -1 for anything
 * unknown, so GetId and GetTopCustomMemberId only find members registered beforehand.
 */
using System.Linq;
using System.Collections.Generic;
using EnsureThat;

using ApplicationMetadata = HFM.Hfm11124WebService.applicationMetadata;
using Dimension = HFM.Hfm11124WebService.dimension;
using DimensionMember = HFM.Hfm11124WebService.dimensionMember;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124IdProvider
    {
        private readonly ApplicationMetadata _metadata;
        private readonly IReadOnlyDictionary<string, int> _dimensionIdByName;
        /// <summary>
        /// This dictionary only grows and is never cleared, so an id stays stable for the
        /// provider's lifetime.
        /// </summary>
        private readonly IDictionary<string, int> _numericIdByTextId = new Dictionary<string, int>();

        public Hfm11124IdProvider(ApplicationMetadata metadata)
        {
            Ensure.That(metadata, nameof(metadata)).IsNotNull();

            _metadata = metadata;
            _dimensionIdByName = GetNameToIdDictionary(metadata);
        }



        public int RegisterId(string textId)
        {
            if (!_numericIdByTextId.TryGetValue(textId, out int id))
            {
                // The new id is computed before the Add. With 11 dimensions, the first text id
                // gets 12 and the next gets 13, while a repeated text id returns its existing id.
                _numericIdByTextId.Add(textId, id = _dimensionIdByName.Count + _numericIdByTextId.Count + 1);
            }

            return id;
        }

        public int GetId(string textId)
        {
            if (!_numericIdByTextId.TryGetValue(textId, out int id))
                return -1;

            return id;
        }

        public int GetDimensionId(string dimensionName)
        {
            Ensure.That(dimensionName, nameof(dimensionName)).IsNotNullOrWhiteSpace();

            if (!_dimensionIdByName.TryGetValue(dimensionName, out int id))
                return -1;

            return id;
        }

        public int GetTopCustomMemberId(string dimensionName, string memberName)
        {
            Ensure.That(dimensionName, nameof(dimensionName)).IsNotNullOrWhiteSpace();
            Ensure.That(memberName, nameof(memberName)).IsNotNullOrWhiteSpace();

            // Searches only the custom dimensions and matches the member by label, then maps the
            // member's text id. It gives -1 if the dimension, member or id is missing, or if that
            // id was never registered.
            var item = TryFindMember(TryFindCustomDimension(dimensionName), memberName);
            var id = item?.id;
            if (string.IsNullOrWhiteSpace(id))
                return -1;

            return GetId(id);
        }



        private static IReadOnlyDictionary<string, int> GetNameToIdDictionary(ApplicationMetadata metadata)
        {
            const int ReservedIdCount = 8;
            var result = new Dictionary<string, int>()
            {
                { metadata.account.name, 1 },
                { metadata.entity.name, 2 },
                { metadata.icp.name, 3 },
                { metadata.period.name, 4 },
                { metadata.scenario.name, 5 },
                { metadata.value.name, 6 },
                { metadata.view.name, 7 },
                { metadata.year.name, 8 }
            };

            for (int i = 0; i < metadata.customDimensions.Length; i++)
            {
                // Custom dimension i, counted from 0, gets 9 + i. A name repeated among all the
                // dimensions makes Add throw.
                result.Add(metadata.customDimensions[i].name, ReservedIdCount + i + 1);
            }

            return result;
        }

        private Dimension TryFindCustomDimension(string dimensionName)
        {
            return _metadata.customDimensions.FirstOrDefault(d => d.name == dimensionName);
        }

        private static DimensionMember TryFindMember(Dimension dimension, string memberName)
        {
            if (dimension == null)
                return null;

            return dimension.members.FirstOrDefault(m => m.label == memberName);
        }
    }
}
