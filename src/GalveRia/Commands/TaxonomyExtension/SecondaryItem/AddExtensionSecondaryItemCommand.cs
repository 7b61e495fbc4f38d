/*
 * Adds a new extension member under a selected domain member in the taxonomy tree. Running the
 * command opens the secondary-item dialog with a fresh view model from the factory. On
 * confirmation, a copy of the selected node is built from the dialog's label and name and appended
 * as its child. The document is then marked dirty and the definition caches for the new member's
 * dimension are rebuilt through the base class.
 */
using GalveRia.Commands.Contracts;
using System;
using Common.Commands;
using Common.Extensions;
using Common.Interaction;
using Data;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Interfaces;
using GalveRia.Properties;
using GalveRia.TaxonomyExtension.SecondaryItem;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.SecondaryItem
{
	internal sealed class AddExtensionSecondaryItemCommand : ChangeExtensionSecondaryItemCommandBase, IAddExtensionSecondaryItemCommand
	{
		public AddExtensionSecondaryItemCommand(
			ITaxonomyViewModel taxonomyViewModel,
			ICurrentDocumentService currentDocumentService,
			IInteractionDialogService interactionDialogService,
			Func<EditOrCreateExtensionSecondaryItemViewModel> editOrCreateExtensionSecondaryItemViewModelFactory)
			: base(taxonomyViewModel, currentDocumentService, interactionDialogService, editOrCreateExtensionSecondaryItemViewModelFactory)
		{
			// Registers the same override delegates that the base constructor already registers.
			InitializeDelegates(DoChangeExtensionSecondaryItem, CanChangeExtensionSecondaryItem);
		}

		public override bool CanChangeExtensionSecondaryItem(object node)
		{
			// Only domain member nodes can receive a child item, so any other tree node disables
			// the command.
			return node is DomainMemberNode;
		}

		public override void DoChangeExtensionSecondaryItem(object node)
		{
			var createExtensionTagDialogRequest = GetCreateExtensionTagDialogRequest();

			createExtensionTagDialogRequest.Raise(new ConfirmationWithParams
			{
				Title = Resources.EditOrCreateExtensionSecondaryItemViewModelTitle,
				Content = EditOrCreateExtensionSecondaryItemViewModelFactory()
			}, confirmation =>
			{
				if (!confirmation.Confirmed)
				{
					return;
				}

				// If the argument is not a domain member, the callback ends without changes, even
				// after the dialog was confirmed.
				var domain = node as DomainMemberNode;

				if (domain == null)
				{
					return;
				}

				var viewModel = (EditOrCreateExtensionSecondaryItemViewModel)confirmation.Content;
				// The new member is added before the caches are updated, so the rebuild below can
				// see it.
				var extensionDomain = CreateExtensionDomainFromViewModelProperties(viewModel, domain);
				domain.Children.Add(extensionDomain);
				domain.IsExpanded = true;
				CurrentDocumentService.CurrentDocument.MakeDirty();
				// The dimension id is read from the new node, so it is whatever the clone and the
				// setters below left on it.
				UpdateCaches(extensionDomain.DimensionId);
			});
		}

		private static DomainMemberNode CreateExtensionDomainFromViewModelProperties(
			EditOrCreateExtensionSecondaryItemViewModel vm, DomainMemberNode baseDomain)
		{
			// Starting from a copy of the parent means every field not overwritten below keeps the
			// value the clone gives it.
			var domain = baseDomain.Clone(false);
			domain.DisplayLabel = vm.Label;
			domain.Name = vm.Name;
			// The id is derived from the entered name rather than entered separately.
			domain.Id = vm.Name.ReplaceFirstOccurrence(@":", @"_");
			domain.IsSelected = false;
			// The new member starts unselected and is never the dimension default, whatever the
			// parent's flags were.
			domain.IsDefault = false;
			domain.IsExtension = true;

			return domain;
		}
	}
}
