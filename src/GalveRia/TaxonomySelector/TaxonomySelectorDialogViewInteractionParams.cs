/*
 * Carries the taxonomy selector items that the taxonomy selector dialog receives as interaction
 * parameters, and refuses a null sequence when it is built.
 */
using System.Collections.Generic;
using EnsureThat;
using Common.Interaction;
using Data;

namespace GalveRia.TaxonomySelector
{
	internal sealed class TaxonomySelectorDialogViewInteractionParams : IInteractionParams
	{
		public TaxonomySelectorDialogViewInteractionParams(IEnumerable<TaxonomySelectorItem> taxonomySelectorItems)
		{
            // A null sequence throws here; an empty sequence is accepted.
            Ensure.That(taxonomySelectorItems, "taxonomySelectorItems").IsNotNull();

			this.TaxonomySelectorItems = taxonomySelectorItems;
		}

		public IEnumerable<TaxonomySelectorItem> TaxonomySelectorItems { get; }
	}
}
