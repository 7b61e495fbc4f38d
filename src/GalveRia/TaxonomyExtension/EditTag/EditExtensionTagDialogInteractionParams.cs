/*
 * Carries the taxonomy node that an interaction hands to the extension tag edit dialog; the
 * constructor refuses a null node, so TaxonomyNode is never null.
 */
using Common.Interaction;
using TaxonomyData;
using EnsureThat;

namespace GalveRia.TaxonomyExtension.EditTag
{
  internal sealed class EditExtensionTagDialogInteractionParams : IInteractionParams
  {
    public EditExtensionTagDialogInteractionParams(TaxonomyNode taxonomyNode)
    {
      EnsureThat.Ensure.That(taxonomyNode, nameof(taxonomyNode)).IsNotNull();

      TaxonomyNode = taxonomyNode;
    }

    #region Properties

    public TaxonomyNode TaxonomyNode { get; }

    #endregion
  }
}
