/*
 * Shares the dependencies and helpers used by the commands that add or delete extension items
 * under domain members. Subclasses supply the can-execute and execute logic. The helpers open the
 * named secondary-item dialog, find a member's parent within the selected node's section, and
 * collect the document tags whose scenario explicitly names a member. A further helper rebuilds
 * the taxonomy's definition caches for a changed dimension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Commands;
using Common.Extensions;
using Data;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Interfaces;
using GalveRia.TaxonomyExtension.SecondaryItem;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.SecondaryItem
{
	internal abstract class ChangeExtensionSecondaryItemCommandBase : AsyncRelayCommand<object>
	{
		protected readonly ITaxonomyViewModel TaxonomyViewModel;
		protected readonly ICurrentDocumentService CurrentDocumentService;
		protected readonly Func<EditOrCreateExtensionSecondaryItemViewModel> EditOrCreateExtensionSecondaryItemViewModelFactory;
		private readonly IInteractionDialogService _interactionDialogService;

		protected ChangeExtensionSecondaryItemCommandBase(
			ITaxonomyViewModel taxonomyViewModel,
			ICurrentDocumentService currentDocumentService,
			IInteractionDialogService interactionDialogService,
			Func<EditOrCreateExtensionSecondaryItemViewModel> editOrCreateExtensionSecondaryItemViewModelFactory)
		{
			Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
			Ensure.That(editOrCreateExtensionSecondaryItemViewModelFactory, nameof(editOrCreateExtensionSecondaryItemViewModelFactory)).IsNotNull();
			TaxonomyViewModel = taxonomyViewModel;
			CurrentDocumentService = currentDocumentService;
			EditOrCreateExtensionSecondaryItemViewModelFactory = editOrCreateExtensionSecondaryItemViewModelFactory;
			_interactionDialogService = interactionDialogService;
			// Binds the subclass overrides as the command's delegates; they run only when the
			// command is queried or executed, after derived construction is complete.
			InitializeDelegates(DoChangeExtensionSecondaryItem, CanChangeExtensionSecondaryItem);
		}

		public abstract bool CanChangeExtensionSecondaryItem(object node);
		public abstract void DoChangeExtensionSecondaryItem(object node);

		protected InteractionRequest<Confirmation> GetCreateExtensionTagDialogRequest()
		{
			return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("EditOrCreateExtensionSecondaryItemDialog");
		}
		/// <summary>
		/// Searches only the domains of the section holding the currently selected tree node and
		/// matches direct children only. First throws InvalidOperationException when no domain
		/// there contains the member.
		/// </summary>
		protected IDomainMemberNode GetParentDomainNode(IDomainMemberNode domain)
		{
			return TaxonomyViewModel.CurrentTaxonomy
				.GetSectionDomains(TaxonomyViewModel.SelectedNode.GetSectionNode().Id)
				.First(dom => dom.Children.Contains(domain));
		}

		/// <summary>
		/// Matching is by member name against explicit references only, so other reference kinds
		/// never count. The result is materialized, so callers can still enumerate it after
		/// scenarios change.
		/// </summary>
		protected IReadOnlyCollection<IXbrlTag> GetAssociatedTags(IDomainMemberNode domainItem)
		{
			return CurrentDocumentService.CurrentDocument.XbrlTags.Items
				.Where(t => t.ScenarioContent.Any(s => IsExplicitReferenceAssociatedWithDomain(s, domainItem)))
				.ToReadOnly();
		}

		/// <summary>
		/// Works on a clone of the first selected hypercube that has a dimension with the given
		/// name, so the selection reset below does not touch the displayed hypercube. First throws
		/// when none matches.
		/// </summary>
		protected void UpdateCaches(string updatedDimensionId)
		{
			var cloneHypercube = TaxonomyViewModel.SelectedTagsHypercubes
				.First(hc => hc.Dimensions.Any(dim => dim.Name == updatedDimensionId))
				.Clone() as HypercubeNode;

			// Resets every domain of every dimension in the clone, not only the dimension that
			// changed.
			foreach (var domain in cloneHypercube.Dimensions.SelectMany(dim => dim.Domains))
			{
				ResetDomainSelection(domain);
			}

			TaxonomyViewModel.CurrentTaxonomy.UpdateDefinitionCaches(cloneHypercube);
		}

		/// <summary>
		/// Sets the selection of every member in the subtree to its default flag. Afterwards only
		/// the default members are selected.
		/// </summary>
		private static void ResetDomainSelection(IDomainMemberNode domain)
		{
			domain.IsSelected = domain.IsDefault;

			foreach (var node in domain.Children)
			{
				ResetDomainSelection(node);
			}
		}

		private static bool IsExplicitReferenceAssociatedWithDomain(BaseDomainMemberReference domainReference, IDomainMemberNode domainItem)
		{
			var explicitReference = domainReference as ExplicitDomainMemberReference;
			return explicitReference != null && explicitReference.Member == domainItem.Name;
		}
	}
}
