/*
 * Groups the selected XBRL display items into a new tuple for the taxonomy node selected in the
 * taxonomy view model. CanExecute requires an editable segment, a non-empty item list and a
 * selected node whose substitution group is Tuple. Execute validates the items and adds a tuple
 * container with a new GUID id to the current document. It points each item's TupleRef at that
 * container, sets each item's order from the node's tuple definition, renumbers those orders, then
 * saves tags and tuples and raises ChangeSelectionRequestedEvent. If validation returns a message,
 * that message is logged and shown as a warning instead.
 */
namespace GalveRia.Commands.Tuple
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Common.Events;
	using Common.Extensions;
	using Common.ViewModelInfrastructure;
	using Data;
	using Data.Interfaces;
	using EnsureThat;
	using Interfaces;
	using JetBrains.Annotations;
	using Prism.Logging;
	using Services.Application.Contracts.MessageService;
	using Services.Contracts.CurrentDocument;
	using Services.Contracts.Validation;
	using Services.Presentation.Contracts;
	using Services.Presentation.Contracts.Events;
	using TaxonomyData;

	public class CreateTupleCommand : Command
	{
		private readonly IMessageService _messageService;
		private readonly ITaxonomyViewModel _taxonomyViewModel;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IValidationService _validationService;
		private readonly IDocumentEditorState _documentEditorState;
		private readonly ILoggerFacade _logger;

		public CreateTupleCommand([NotNull] IMessageService messageService,
													[NotNull] ITaxonomyViewModel taxonomyViewModel,
													[NotNull] ICurrentDocumentService currentDocumentService,
													[NotNull] IValidationService validationService,
													[NotNull] IDocumentEditorState documentEditorState,
													[NotNull] ILoggerFacade logger)
		{
			Ensure.That(messageService, nameof(messageService)).IsNotNull();
			Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(validationService, nameof(validationService)).IsNotNull();
			Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
			Ensure.That(logger, nameof(logger)).IsNotNull();

			_messageService = messageService;
			_taxonomyViewModel = taxonomyViewModel;
			_currentDocumentService = currentDocumentService;
			_validationService = validationService;
			_documentEditorState = documentEditorState;
			_logger = logger;
		}

		public override bool CanExecute(object parameter)
		{
			if (!_documentEditorState.IsCurrentSegmentEditable)
			{
				return false;
			}

			// The type pattern also rejects a null parameter.
			if (!(parameter is IEnumerable<IXbrlDisplayItem> parameterList))
			{
				return false;
			}

			return _taxonomyViewModel.SelectedNode != null &&
					parameterList.Any() &&
					_taxonomyViewModel.SelectedNode.SubstitutionGroup == SubstitutionGroupType.Tuple;
		}

		public override void Execute(object parameter)
		{
			_logger.Info("Create tuple - " + _taxonomyViewModel.SelectedNode.Name);

			var parameterList = parameter as IEnumerable<IXbrlDisplayItem>;
			if (parameterList == null)
			{
				return;
			}

			// Materialized once so validation, the update loop and the renumbering all act on the
			// same items without enumerating the parameter again.
			var tupleList = parameterList.ToList();

			// A null or empty message means the items pass; any other text is the reason shown to
			// the user.
			var returnMessage = _validationService.ValidateTuple(TupleValidationType.Creation, _taxonomyViewModel.SelectedNode, tupleList, _taxonomyViewModel.TaxonomyId.UniqueId);
			if (string.IsNullOrEmpty(returnMessage))
			{
				var xbrlTupleContainer = new XbrlTupleContainer(Guid.NewGuid().ToString())
				{
					DocumentSegmentId = _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId,
					TaxonomyId = _taxonomyViewModel.TaxonomyId.UniqueId,
					ElementName = _taxonomyViewModel.SelectedNode.Name,
					TaxonomySchemaReference = _taxonomyViewModel.SchemaReference,
					TaxonomySchemaName = _taxonomyViewModel.TaxonomySchemaNames[_taxonomyViewModel.SchemaReference]
				};

				// The container is added before the loop so each item's TupleRef can point at its
				// Id; IsDirty is set here, ahead of the save calls.
				_currentDocumentService.CurrentDocument.XbrlTuples.Add(xbrlTupleContainer);
				_currentDocumentService.CurrentDocument.IsDirty = true;
				_logger.Info("Tuple created.");

				foreach (var tuple in tupleList)
				{
					tuple.TupleRef = xbrlTupleContainer.Id;
					tuple.TupleOrder = GetTupleOrder(_taxonomyViewModel.SelectedNode.TupleDefinition, tuple.ElementName);

					// An item that is both a tag and a tuple is updated in both collections.
					if (tuple is IXbrlTag tag)
					{
						_currentDocumentService.CurrentDocument.XbrlTags.Update(tag);
					}

					if (tuple is IXbrlTuple tupleVm)
					{
						_currentDocumentService.CurrentDocument.XbrlTuples.Update(tupleVm);
					}
				}

				// The definition orders are packed into a run starting at 1. For example, orders
				// 3, 7 and 10 become 1, 2 and 3. These new values are set before SaveChanges.
				var orderedTupleItems = tupleList.OrderBy(tag => tag.TupleOrder).ToList();
				// OrderBy is stable, so items with equal definition orders keep their list order
				// when numbered.
				for (var index = 0; index < orderedTupleItems.Count; index++)
				{
					orderedTupleItems[index].TupleOrder = index + 1;
				}

				_currentDocumentService.CurrentDocument.XbrlTags.SaveChanges();
				_currentDocumentService.CurrentDocument.XbrlTuples.SaveChanges();

				DomainEvents.Raise(new ChangeSelectionRequestedEvent());
			}
			else
			{
				_logger.Info("Create tuple failed : " + returnMessage);
				_messageService.ShowWarning(returnMessage);
			}
		}

		private int GetTupleOrder(IEnumerable<TupleItemDefinition> list, string elementName)
		{
			// Single throws when no definition, or more than one, has the item's element name, so
			// each selected item has to appear exactly once in the node's tuple definition.
			var item = list.Single(tupleDef => tupleDef.ItemName == elementName);
			return item.Order;
		}
	}
}
