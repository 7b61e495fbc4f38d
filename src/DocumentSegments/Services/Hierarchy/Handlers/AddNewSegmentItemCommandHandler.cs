/*
 * Adds a new segment or folder item under an existing container in a document's segment hierarchy.
 * Execute converts the command into a model item, stamps segments with a timestamp, and looks up
 * the parent container. It then gives the item the next order slot, validates it against the
 * parent and only then links it into the parent's Children. When the command is an
 * AddNewSegmentCommand, content is stored for the new item and a SegmentCreatedEvent is raised;
 * any other command stops after linking.
 */
using System;
using System.Linq;
using Common;
using Common.Events;
using Common.Extensions;
using Common.ServiceInfrastructure;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Converters;
using EnsureThat;
using Services.Contracts.Versioning;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
	internal sealed class AddNewSegmentItemCommandHandler : IAddNewSegmentItemCommandHandler
	{
		private readonly IRaSegmentContentService _segmentContentService;
		private readonly IHeaderFooterConfigurator _headerFooterConfigurator;
		private readonly IRaSegmentItemValidationService _validationService;
		private readonly IRaSegmentItemConverter _segmentItemConverter;
		private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
		private readonly ITimeStampGenerator _timeStampGenerator;
		private readonly IDocumentFactory _documentFactory;

		public AddNewSegmentItemCommandHandler(IRaSegmentContentService segmentContentService,
			IHeaderFooterConfigurator headerFooterConfigurator,
			IRaSegmentItemValidationService validationService,
			IRaSegmentItemConverter segmentItemConverter,
			IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
			ITimeStampGenerator timeStampGenerator,
			IDocumentFactory documentFactory)
		{
			Ensure.That(segmentContentService, nameof(segmentContentService)).IsNotNull();
			Ensure.That(headerFooterConfigurator, nameof(headerFooterConfigurator)).IsNotNull();
			Ensure.That(validationService, nameof(validationService)).IsNotNull();
			Ensure.That(segmentItemConverter, nameof(segmentItemConverter)).IsNotNull();
			Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();
			Ensure.That(timeStampGenerator, nameof(timeStampGenerator)).IsNotNull();
			Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();

			_segmentContentService = segmentContentService;
			_headerFooterConfigurator = headerFooterConfigurator;
			_validationService = validationService;
			_segmentItemConverter = segmentItemConverter;
			_findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
			_timeStampGenerator = timeStampGenerator;
			_documentFactory = documentFactory;
		}

		/// <summary>
		/// The order of steps matters. The order is assigned before validation so the validator
		/// sees the final position, and validation runs before LinkItems so a rejected item never
		/// reaches the parent's Children. A missing parent and a failed validation both throw
		/// InvalidOperationException.
		/// </summary>
		public void Execute(Services.Hierarchy.CommandsAndQueries.AddNewSegmentItemCommandBase command)
		{
			Ensure.That(command, nameof(command)).IsNotNull();

			var newSegmentItem = GetNewSegmentItem(command);
			var parent = FindParent(command);

			if (parent == null)
			{
				throw new InvalidOperationException("Parent not found: " + command.ParentId);
			}

			SetNewItemsOrder(newSegmentItem, parent);
			ValidateNewSegmentItem(command.DocumentId, parent, newSegmentItem);

			LinkItems(newSegmentItem, parent);

			if (!(command is Services.Hierarchy.CommandsAndQueries.AddNewSegmentCommand addSegmentCommand))
			{
				return;
			}

			AddContentToNewSegmentItemThenConfigure(addSegmentCommand, newSegmentItem);
		}

		private IRaSegmentItem GetNewSegmentItem(Services.Hierarchy.CommandsAndQueries.AddNewSegmentItemCommandBase command)
		{
			var newSegmentItem = _segmentItemConverter.ToModel(command);

			// Only items that are IRaSegment get a generated timestamp; folders and other item
			// kinds keep whatever the converter set.
			if (newSegmentItem is IRaSegment)
			{
				newSegmentItem.TimeStamp = _timeStampGenerator.GenerateTimeStamp();
			}

			return newSegmentItem;
		}

		private IRaSegmentItemContainer FindParent(Services.Hierarchy.CommandsAndQueries.AddNewSegmentItemCommandBase command)
		{
			// The as cast yields null when the found item is not a container, so Execute treats a
			// non-container parent the same as a missing one.
			return _findSegmentHierarchyItemQueryHandler.Execute(
				new Services.Hierarchy.CommandsAndQueries.FindSegmentHierarchyItemQuery(command.DocumentId, command.ParentId)) as IRaSegmentItemContainer;
		}

		private static void SetNewItemsOrder(IRaSegmentHierarchyItem newSegmentItem, IRaSegmentItemContainer parent)
		{
			// Appends after the current last sibling: children with orders 0, 1 and 4 give the new
			// item 5, and an empty parent gives 0. Gaps in the existing orders are kept, not
			// filled.
			newSegmentItem.Order = parent.Children.Any() ? parent.Children.Max(c => c.Order) + 1 : 0;
		}

		private void ValidateNewSegmentItem(Guid documentId, IRaSegmentItemContainer parent, IRaSegmentItem newSegmentItem)
		{
			var validationResult = _validationService.Validate(documentId, parent, newSegmentItem);

			if (!validationResult.IsValid)
			{
				throw new InvalidOperationException(validationResult.ErrorMessage);
			}
		}

		private static void LinkItems(IRaSegmentItem newSegmentItem, IRaSegmentItemContainer parent)
		{
			parent.Children.Add(newSegmentItem);
			newSegmentItem.Parent = parent;
		}

		private void AddContentToNewSegmentItemThenConfigure(Services.Hierarchy.CommandsAndQueries.AddNewSegmentCommand command, IIdentity segmentItem)
		{
			// Set only when the factory lambda below runs, which marks that the content was
			// created here rather than taken from the command.
			var createdContent = null as DevExpress.XtraRichEdit.API.Native.Document;

			_segmentContentService.AddContent(command.DocumentId, segmentItem.Id, command.Content.OrValue(() => createdContent = _documentFactory.CreateDocument()));
			DomainEvents.Raise(new SegmentCreatedEvent(command.DocumentId, segmentItem.Id));

			// Header and footer setup applies only to a document created by the factory. It
			// happens after the content has been added and the event raised; content supplied by
			// the command is left as given.
			if (createdContent == null)
			{
				return;
			}

			_headerFooterConfigurator.ConfigureHeaderFooter(createdContent);
		}
	}
}
