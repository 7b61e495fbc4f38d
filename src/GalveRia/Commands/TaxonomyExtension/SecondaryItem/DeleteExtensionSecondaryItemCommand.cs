/*
 * Deletes a user-added extension member from a domain tree after a warning question. The member's
 * tags are collected before anything changes, so the warning can say whether the member is in use
 * and the same tags can be cleaned up later. On OK, the member is detached and its children move
 * up to its parent. The displayed hypercubes and definition caches are then refreshed and the
 * document is marked dirty. Finally, each affected tag loses its explicit references to the
 * member's name and the tag store is saved once.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Linq;
using System.Windows;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using GalveRia.Interfaces;
using GalveRia.Properties;
using GalveRia.TaxonomyExtension.SecondaryItem;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.SecondaryItem
{
	internal sealed class DeleteExtensionSecondaryItemCommand : ChangeExtensionSecondaryItemCommandBase, IDeleteExtensionSecondaryItemCommand
	{
		private readonly IMessageService _messageService;
		private readonly ITaxonomyViewModel _taxonomyViewModel;

		public DeleteExtensionSecondaryItemCommand(
			ITaxonomyViewModel taxonomyViewModel,
			ICurrentDocumentService currentDocumentService,
			IInteractionDialogService interactionDialogService,
			Func<EditOrCreateExtensionSecondaryItemViewModel> editOrCreateExtensionSecondaryItemViewModelFactory,
			IMessageService messageService)
			: base(taxonomyViewModel, currentDocumentService, interactionDialogService, editOrCreateExtensionSecondaryItemViewModelFactory)
		{
			Ensure.That(messageService, nameof(messageService)).IsNotNull();
			Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
			_messageService = messageService;
			_taxonomyViewModel = taxonomyViewModel;
			InitializeDelegates(DoChangeExtensionSecondaryItem, CanChangeExtensionSecondaryItem);
		}

		public override bool CanChangeExtensionSecondaryItem(object node)
		{
			var domain = node as DomainMemberNode;
			// Only extension members can be deleted; members from the base taxonomy disable the
			// command.
			return domain != null && domain.IsExtension;
		}

		public override void DoChangeExtensionSecondaryItem(object node)
		{
			var domain = node as DomainMemberNode;

			if (domain == null)
			{
				return;
			}

			var tagsToUpdate = GetAssociatedTags(domain);
			// Picks the stronger warning when at least one tag references the member, and a plain
			// question otherwise.
			var message = tagsToUpdate.Any()
				? string.Format(Resources.DeleteUsedDomainItemWarningMessage, domain.DisplayLabel)
				: string.Format(Resources.DeleteDomainItemQuestion, domain.DisplayLabel);

			// Any answer other than OK leaves the tree, caches and tags untouched.
			if (_messageService.ShowWarningQuestion(message, false) != MessageBoxResult.OK)
			{
				return;
			}

			domain.IsSelected = false;

			var parentDomain = GetParentDomainNode(domain);
			parentDomain.Children.Remove(domain);
			// Children are appended after the removal, so they land at the end of the parent's
			// list. For example, parent [A, X, B] with X holding [c] becomes [A, B, c].
			parentDomain.Children.AddRange(domain.Children);
			_taxonomyViewModel.RefreshDisplayedHypercubesStoringTheirSelection();

			// The removed node still provides its dimension id for locating the hypercube to
			// rebuild.
			UpdateCaches(domain.DimensionId);

			CurrentDocumentService.CurrentDocument.MakeDirty();

			if (!tagsToUpdate.Any())
			{
				return;
			}

			UpdateAssociatedTags(tagsToUpdate, domain);
		}

		private void UpdateAssociatedTags(System.Collections.Generic.IEnumerable<IXbrlTag> tagsToUpdate, IDomainMemberNode domainItem)
		{
			foreach (var tag in tagsToUpdate)
			{
				// Iterates a snapshot because matching references are removed from ScenarioContent
				// inside the loop.
				foreach (var reference in tag.ScenarioContent.ToList())
				{
					var domainReference = reference as ExplicitDomainMemberReference;
					if (domainReference == null || domainReference.Member != domainItem.Name)
					{
						continue;
					}

					tag.ScenarioContent.Remove(domainReference);
				}

				// Each tag is marked updated inside the loop, and a single SaveChanges after the
				// loop persists them all.
				CurrentDocumentService.CurrentDocument.XbrlTags.Update(tag);
			}

			CurrentDocumentService.CurrentDocument.XbrlTags.SaveChanges();
		}
	}
}
