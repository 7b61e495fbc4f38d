/*
 * Normalizes the data type of tag anchors that carry no tags. An anchor whose Data.Type is not a
 * taxonomy base type gets the first base-type restriction of the custom type with the same name,
 * taken from the loaded taxonomies. When no such type or restriction exists, the anchor falls back
 * to "xbrli:stringItemType". Base type names and available custom types are gathered once per
 * call, and each qualifying anchor is then changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Services.Contracts.Taxonomy;
using Common.Extensions;
using Data;
using EnsureThat;
using TaxonomyData;

namespace Services.Tagging
{
    internal sealed class TagDataComplexTypeResolver : Contracts.Tagging.ITagDataComplexTypeResolver
    {
        private readonly ITaxonomyService _taxonomyService;

        public TagDataComplexTypeResolver(ITaxonomyService taxonomyService)
        {
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            _taxonomyService = taxonomyService;
        }

        public void EnsureAnchorDataTypesAreValid(IEnumerable<ITagAnchor> anchors)
        {
            Ensure.That(anchors, nameof(anchors)).IsNotNull();

            // Both lookups run once, before the loop, so every anchor is checked against the same
            // taxonomy snapshot.
            var baseTypeNames = GetBaseTypeNames();
            var availableTypes = GetAvailableTypes();

            foreach (var anchor in GetStandaloneAnchorsWithNonDefaultType(anchors, baseTypeNames))
            {
                var anchorBaseType = GetAnchorBaseDataType(anchor, availableTypes, baseTypeNames);
                UpdateAnchorType(anchor, anchorBaseType);
            }
        }

        private HashSet<string> GetBaseTypeNames()
        {
            return new HashSet<string>(_taxonomyService.GetBaseTypes().Select(t => t.TypeName));
        }

        private IReadOnlyCollection<XbrlCustomType> GetAvailableTypes()
        {
            // Distinct removes repeats across taxonomies using XbrlCustomType's equality.
            return _taxonomyService.GetLoadedTaxonomies().SelectMany(t => t.Types).Distinct().ToReadOnly();
        }

        private static IEnumerable<ITagAnchor> GetStandaloneAnchorsWithNonDefaultType(
            IEnumerable<ITagAnchor> anchors, IEnumerable<string> baseTypeNames)
        {
            // Anchors that have tags are skipped, as are anchors whose type is already a base
            // type.
            return anchors.Where(a => !a.Tags.Any() && !baseTypeNames.Contains(a.Data.Type));
        }

        private static XsdTypeRestriction GetAnchorBaseDataType(ITagAnchor anchor,
            IEnumerable<XbrlCustomType> availableTypes, IEnumerable<string> baseTypeNames)
        {
            var anchorType = GetAnchorDataType(availableTypes, anchor);
            if (anchorType == null)
            {
                // A null here leads UpdateAnchorType to use the string item fallback.
                return null;
            }

            // Restrictions are checked in order. For example, a type restricted to ["x:other",
            // "xbrli:monetaryItemType"] yields the second restriction if only that value is a base
            // type name, and null if neither is.
            return anchorType.Restrictions.FirstOrDefault(t => baseTypeNames.Contains(t.Value));
        }

        private static XbrlCustomType GetAnchorDataType(IEnumerable<XbrlCustomType> availableTypes, ITagAnchor anchor)
        {
            // Matching is by exact type name; if several taxonomies define the same name, the
            // first one wins.
            return availableTypes.FirstOrDefault(t => t.TypeName == anchor.Data.Type);
        }

        private static void UpdateAnchorType(ITagAnchor anchor, XsdTypeRestriction type)
        {
            anchor.Data.Type = type != null ? type.Value : "xbrli:stringItemType";
        }
    }
}
