/*
 * Immutable parameter passed with an edit request; it carries the existing label that the dialog's
 * view model loads into its Label.
 */
using Common.Interaction;

namespace GalveRia.TaxonomyExtension.SecondaryItem
{
  internal sealed class EditExtensionSecondaryItemDialogInteractionParams : IInteractionParams
  {
    public EditExtensionSecondaryItemDialogInteractionParams(string label)
    {
      Label = label;
    }

    #region Properties

    public string Label { get; }

    #endregion
  }

}
