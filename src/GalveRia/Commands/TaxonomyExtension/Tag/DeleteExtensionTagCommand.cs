/*
 * Deletes an extension taxonomy node after the user confirms. When tags are associated with the
 * node, a stronger warning is shown and the tags are removed from the anchors and the document,
 * with anchor and selection events raised. In both cases the node is then spliced out of its
 * parent, with its children lifted into its place. It is dropped from the taxonomy caches, related
 * calculation nodes are handed to the removal service, and the document is marked dirty.
 */
using GalveRia.Commands.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Events;
using Common.Extensions;
using global::Tagging.Contracts;
using Data;
using Prism.Logging;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Presentation.Contracts.Events;
using GalveRia.Interfaces;
using TaxonomyData;
using static GalveRia.Properties.Resources;
using Calculations.Contracts.Services;
using EnsureThat;

namespace GalveRia.Commands.TaxonomyExtension.Tag
{
	internal sealed class DeleteExtensionTagCommand : EditOrDeleteExtensionTagCommandBase, IDeleteExtensionTagCommand
	{
		private readonly IMessageService _messageService;
		private readonly ITagRemovingService _tagRemovingService;
		private readonly IExtensionCalculationNodeRemovalService _extensionCalculationNodeRemovalService;
		private readonly ILoggerFacade _logger;

		public DeleteExtensionTagCommand(
			ITaxonomyViewModel taxonomyViewModel,
			ICurrentDocumentService currentDocumentService,
			IMessageService messageService,
			ITagRemovingService tagRemovingService,
			IExtensionCalculationNodeRemovalService extensionCalculationNodeRemovalService,
			ILoggerFacade logger)
			: base(taxonomyViewModel, currentDocumentService)
		{
			messageService.EnsureThat(nameof(messageService)).IsNotNull();
			tagRemovingService.EnsureThat(nameof(tagRemovingService)).IsNotNull();
			extensionCalculationNodeRemovalService.EnsureThat(nameof(extensionCalculationNodeRemovalService)).IsNotNull();
			logger.EnsureThat(nameof(logger)).IsNotNull();

			_messageService = messageService;
			_tagRemovingService = tagRemovingService;
			_extensionCalculationNodeRemovalService = extensionCalculationNodeRemovalService;
			_logger = logger;
		}

		protected override bool CanChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			// Like adding and editing, deleting needs extension support.
			if (taxonomyNode == null || !TaxonomyViewModel.IsTaxonomyExtensionSupported)
				return false;

			// The section root and its first child can never be deleted. An abstract node can be
			// deleted only when it has no children.
			TaxonomyNode sectionNode = taxonomyNode.GetSectionNode();
			TaxonomyNode firstChildSectionNode = sectionNode.Children.First();

			return !taxonomyNode.Equals(sectionNode) && !taxonomyNode.Equals(firstChildSectionNode) && (!taxonomyNode.IsAbstract || taxonomyNode.Children.IsEmpty());
		}

		protected override void DoChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			IReadOnlyCollection<IXbrlTag> tags = GetAssociatedTags(taxonomyNode);

			// Associated tags change both the confirmation text and whether tag removal runs
			// before the node is removed.
			if (tags.Any())
			{
				string warningMessage = string.Format(DeleteTaxonomyNodeWithTagsWarningMessage, taxonomyNode.DisplayLabel);
				// Any answer other than OK cancels the delete and leaves nothing removed.
				if (_messageService.ShowWarningQuestion(warningMessage, false) != MessageBoxResult.OK)
					return;

				RemoveTags(tags);
				RemoveTaxonomyAndCalculationNodes(taxonomyNode);

				CurrentDocumentService.CurrentDocument.MakeDirty();
				_logger.Info($"Extension taxonomy node {taxonomyNode.Name} deleted");
			}
			else
			{
				string message = string.Format(DeleteTaxonomyNodeQuestion, taxonomyNode.DisplayLabel);
				// Any answer other than OK cancels the delete, just as in the tagged case.
				if (_messageService.ShowWarningQuestion(message, false) != MessageBoxResult.OK)
					return;

				RemoveTaxonomyAndCalculationNodes(taxonomyNode);

				CurrentDocumentService.CurrentDocument.MakeDirty();
				_logger.Info($"Extension taxonomy node {taxonomyNode.Name} deleted.");
			}
		}

		/// <summary>
		/// The node is taken out of the tree, then out of the caches, then passed to calculation
		/// cleanup.
		/// </summary>
		private void RemoveTaxonomyAndCalculationNodes(TaxonomyNode taxonomyNode)
		{
			RemoveTaxonomyNode(taxonomyNode);
			RemoveTaxonomyNodeFromCaches(taxonomyNode);
			RemoveAssociatedCalculation(taxonomyNode);
		}

		/// <summary>
		/// The children are promoted in their original order. For example, parent [A, N, B] with N
		/// holding [x, y] and index 1 becomes [A, B] after RemoveAt, then [A, x, y, B]. Each
		/// promoted child's ParentNode is repointed. The Order values and N's own Children list are
		/// left unchanged.
		/// </summary>
		private static void RemoveTaxonomyNode(TaxonomyNode taxonomyNode)
		{
			TaxonomyNode parentNode = taxonomyNode.ParentNode;
			int index = parentNode.Children.IndexOf(taxonomyNode);

			parentNode.Children.RemoveAt(index);

			foreach (TaxonomyNode childNode in taxonomyNode.Children)
			{
				childNode.ParentNode = parentNode;
				parentNode.Children.Insert(index++, childNode);
			}
		}

		private void RemoveTaxonomyNodeFromCaches(TaxonomyNode taxonomyNode)
		{
			TaxonomyViewModel.CurrentTaxonomy.RemoveTaxonomyNodeFromCaches(taxonomyNode);
		}

		private void RemoveTags(IReadOnlyCollection<IXbrlTag> tags)
		{
			_tagRemovingService.RemoveTagsFromAnchorsAndDocument(CurrentDocumentService.CurrentDocument, tags);

			// These events notify listeners that the anchors changed and request a new selection
			// after the tags are gone.
			DomainEvents.Raise(new AnchorsCollectionChangedEvent());
			DomainEvents.Raise(new ChangeSelectionRequestedEvent());
		}

		private void RemoveAssociatedCalculation(TaxonomyNode taxonomyNode)
		{
			_extensionCalculationNodeRemovalService.RemoveCalculationNodesIfNeeded(CurrentDocumentService.CurrentDocument, taxonomyNode);
		}
	}
}
