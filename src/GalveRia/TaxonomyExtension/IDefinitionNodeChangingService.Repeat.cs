/*
 * Internal form of the contract for creating dimension and domain-member nodes from labels, an
 * extension prefix and a language code, placed among given siblings, and for relabelling a node.
 */
using System.Collections.Generic;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension
{
  internal interface IDefinitionNodeChangingService
  {
    DomainMemberNode CreateDomainMemberNode(string label, string labelInEnglish, string extensionPrefix, string languageCode, IEnumerable <DefinitionNode> siblings);

    DimensionNode CreateDimensionNode(string label, string labelInEnglish, string extensionPrefix, string languageCode, IEnumerable <DefinitionNode> siblings);

    void UpdateLabel(DefinitionNode definitionNode, string label, string labelInEnglish, string extensionPrefix, string languageCode);
  }
}
