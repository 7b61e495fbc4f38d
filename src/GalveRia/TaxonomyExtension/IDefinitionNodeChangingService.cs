/*
 * Public contract for building new dimension and domain-member nodes from a display label, an
 * English label, an extension prefix and a language code, placed among the given siblings.
 */
using System.Collections.Generic;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension
{
    public interface IDefinitionNodeChangingService
    {
        DomainMemberNode CreateDomainMemberNode(
            string label,
            string labelInEnglish,
            string extensionPrefix,
            string languageCode,
            IEnumerable<DefinitionNode> siblings);

        DimensionNode CreateDimensionNode(
            string label,
            string labelInEnglish,
            string extensionPrefix,
            string languageCode,
            IEnumerable<DefinitionNode> siblings);

        /// <summary>
        /// Reassigns the labels of an existing node from the same inputs used at creation.
        /// </summary>
        void UpdateLabel(
            DefinitionNode definitionNode,
            string label,
            string labelInEnglish,
            string extensionPrefix,
            string languageCode);
    }
}
