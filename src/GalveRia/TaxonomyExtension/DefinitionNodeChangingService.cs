/*
 * Builds new extension dimension and domain-member nodes, placing each one after its siblings, and
 * assigns display labels together with an Id and Name derived from a label.
 */
using Common.Helpers;
using MoreLinq;
using System.Collections.Generic;
using System.Linq;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension
{
  internal sealed class DefinitionNodeChangingService : IDefinitionNodeChangingService
  {
    public DomainMemberNode CreateDomainMemberNode(string label,
      string labelInEnglish,
      string extensionPrefix,
      string languageCode,
      IEnumerable<DefinitionNode> siblings)
    {
      var domain = new DomainMemberNode
      {
        IsAbstract = true,
        IsUsable = true,
        Order = siblings.OrderBy(d => d.Order).LastOrDefault()?.Order + 1 ?? 0,
        IsExtension = true,
      };

      UpdateLabel(domain, label, labelInEnglish, extensionPrefix, languageCode);

      return domain;
    }

    public DimensionNode CreateDimensionNode(string label,
      string labelInEnglish,
      string extensionPrefix,
      string languageCode,
      IEnumerable<DefinitionNode> siblings)
    {
      var dim = new DimensionNode
      {
        IsAbstract = true,
        IsUsable = true,
        Order = siblings.OrderBy(d => d.Order).LastOrDefault()?.Order + 1 ?? 0,
        IsExtension = true,
      };

      UpdateLabel(dim, label, labelInEnglish, extensionPrefix, languageCode);
      // Tracking starts only after the label, Id and Name are set.
      dim.StartDomainMemberChangesTracking();

      return dim;
    }

    public void UpdateLabel(DefinitionNode definitionNode,
      string label,
      string labelInEnglish,
      string extensionPrefix,
      string languageCode)
    {
      definitionNode.DisplayLabel = label;
      definitionNode.LabelInEnglish = labelInEnglish;

      // A blank or whitespace English label falls back to the display label, so exactly one of the
      // two drives the generated Id and Name.
      var nameSource = string.IsNullOrWhiteSpace(labelInEnglish)
        ? label
        : labelInEnglish;

      definitionNode.Id = TaxonomyElementNameHelper.CreateIdFromLabel(nameSource, extensionPrefix, languageCode);
      definitionNode.Name = TaxonomyElementNameHelper.CreateNameFromLabel(nameSource, extensionPrefix, languageCode);
    }
  }
}
