/*
 * Copies a segment item from a source document into a target document's hierarchy. Execute finds
 * the item in the source document, clones it through the converter, and looks up the
 * target-document container whose Id matches the source item's parent. The clone is validated
 * against that container and linked into it. The item with the source item's Id in the target
 * document is then given the source item's Order. Content is copied by item kind, and a
 * SegmentCopiedEvent is raised for segments only.
 */
using System;
using System.Linq;
using Common;
using Common.ServiceInfrastructure;
using Data.DocumentSegments;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Converters;
using DocumentSegments.Services.Content.Duplicators;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using Common.Events;
using EnsureThat;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
	internal sealed class CopySegmentItemCommandHandler : ICopySegmentItemCommandHandler
	{
		private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
		private readonly IChangeSegmentItemOrderCommandHandler _changeSegmentItemOrderCommandHandler;
		private readonly IRaSegmentItemConverter _converter;
		private readonly IRaSegmentItemValidationService _validationService;
		private readonly IRaSegmentContentService _segmentContentService;
		private readonly IRaFolderContentDuplicator _raFolderContentDuplicator;

		public CopySegmentItemCommandHandler(IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler, IChangeSegmentItemOrderCommandHandler changeSegmentItemOrderCommandHandler, 
				IRaSegmentItemConverter converter, IRaSegmentItemValidationService validationService, 
				IRaSegmentContentService segmentContentService, IRaFolderContentDuplicator raFolderContentDuplicator)
		{
			Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();
			Ensure.That(changeSegmentItemOrderCommandHandler, nameof(changeSegmentItemOrderCommandHandler)).IsNotNull();
			Ensure.That(converter, nameof(converter)).IsNotNull();
			Ensure.That(validationService, nameof(validationService)).IsNotNull();
			Ensure.That(segmentContentService, nameof(segmentContentService)).IsNotNull();
			Ensure.That(raFolderContentDuplicator, nameof(raFolderContentDuplicator)).IsNotNull();

			_findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
			_changeSegmentItemOrderCommandHandler = changeSegmentItemOrderCommandHandler;
			_converter = converter;
			_validationService = validationService;
			_segmentContentService = segmentContentService;
			_raFolderContentDuplicator = raFolderContentDuplicator;
		}

		/// <summary>
		/// Each lookup and the validation throw InvalidOperationException before anything is
		/// changed. Once AddNewItemToParent has run, a failure in the later reorder or content copy
		/// leaves the clone already linked.
		/// </summary>
		public void Execute(CopySegmentItemCommand command)
		{
			Ensure.That(command, nameof(command)).IsNotNull();

			var segmentItem = FindSegmentItem(command.SourceDocumentId, command.SourceSegmentItemId);
			var segmentItemClone = CloneSegmentItem(segmentItem);
			var parent = FindParent(command.DocumentId, segmentItem);

			ValidateNewSegmentItem(command.DocumentId, parent, segmentItemClone);
			AddNewItemToParent(parent, segmentItemClone);

			// Passes the target document Id with the source item's Id, so this reorders the
			// target-document item carrying that Id. The new value is the source item's Order; for
			// example, a source at order 3 puts that item at 3.
			UpdateSegmentItemOrder(command.DocumentId, command.SourceSegmentItemId, segmentItem.Order);

			CopySegmentContent(command.SourceDocumentId, command.DocumentId, segmentItem);
			RaiseSegmentCopiedEvent(command.SourceDocumentId, command.DocumentId, segmentItem);
		}

		private IRaSegmentItem FindSegmentItem(Guid documentId, Guid segmentItemId)
		{
			// A null result from the query and a result that is not an IRaSegmentItem both end up
			// here as a not-found error.
			return TryFindSegmentItem(documentId, segmentItemId) ?? throw new InvalidOperationException($"Segment item '{segmentItemId}' not found in document '{documentId}'");
		}

		private IRaSegmentItem TryFindSegmentItem(Guid documentId, Guid segmentItemId)
		{
			return _findSegmentHierarchyItemQueryHandler.Execute(
					new FindSegmentHierarchyItemQuery(documentId, segmentItemId)) as IRaSegmentItem;
		}

		private IRaSegmentItemContainer FindParent(Guid documentId, IRaSegmentItem segmentItem)
		{
			// The parent is located by the source item's Parent Id but in the target document, so
			// the target must already contain a container with that same Id.
			return TryFindParent(documentId, segmentItem) ?? 
					throw new InvalidOperationException($"Parent '{segmentItem.Parent.Id}' for segment item '{segmentItem.Id}' " +
																$"not found in document '{documentId}'");
		}

		private IRaSegmentItemContainer TryFindParent(Guid documentId, IRaSegmentItem segmentItem)
		{
			return _findSegmentHierarchyItemQueryHandler.Execute(new FindSegmentHierarchyItemQuery(documentId, segmentItem.Parent.Id)) as IRaSegmentItemContainer;
		}

		/// <summary>
		/// Validation and linking act on this clone; the original stays where it is in the source
		/// document.
		/// </summary>
		private IRaSegmentItem CloneSegmentItem(IRaSegmentItem segmentItem)
		{
			return _converter.Clone(segmentItem);
		}

		private void ValidateNewSegmentItem(Guid documentId, IRaSegmentItemContainer parent, IRaSegmentItem segmentItem)
		{
			var validationResult = _validationService.Validate(documentId, parent, segmentItem);

			if (validationResult.IsValid)
			{
				return;
			}

			throw new InvalidOperationException(validationResult.ErrorMessage);
		}

		private static void AddNewItemToParent(IRaSegmentItemContainer parent, IRaSegmentItem newSegmentItem)
		{
			parent.Children.Add(newSegmentItem);
			newSegmentItem.Parent = parent;
		}

		private void UpdateSegmentItemOrder(Guid documentId, Guid segmentItemId, int newOrder)
		{
			_changeSegmentItemOrderCommandHandler.Execute(new ChangeSegmentItemOrderCommand(documentId, segmentItemId, newOrder));
		}

		private void CopySegmentContent(Guid sourceDocumentId, Guid targetDocumentId, IIdentity segmentItem)
		{
			// Segments copy through the content service and folders through the folder duplicator;
			// an item that is neither gets no content copied.
			switch (segmentItem)
			{
				case IRaSegment _:
					_segmentContentService.CopyContent(sourceDocumentId, targetDocumentId, segmentItem.Id);
					break;

				case IRaSegmentFolder _:
					_raFolderContentDuplicator.CopyContent(sourceDocumentId, targetDocumentId, segmentItem.Id);
					break;
			}
		}

		private static void RaiseSegmentCopiedEvent(Guid sourceDocumentId, Guid targetDocumentId, IIdentity segmentItem)
		{
			// Folders and other non-segment items are copied without raising any event.
			if (!(segmentItem is IRaSegment))
			{
				return;
			}

			DomainEvents.Raise(new SegmentCopiedEvent(sourceDocumentId, segmentItem.Id, targetDocumentId));
		}
	}
}
