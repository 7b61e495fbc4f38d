/*
 * Deletes tuple containers chosen from the selected XBRL display items without deleting the items
 * inside them. GetTupleContainerList decides which containers are deleted. CanExecute uses it to
 * require at least one container, and Execute uses it to pick the containers to delete. For each
 * container, Execute clears TupleRef on its member tags and child tuples and removes the
 * container. It then saves tags and tuples, raises ChangeSelectionRequestedEvent and marks the
 * document dirty.
 */
namespace GalveRia.Commands.Tuple
{
	using System.Collections.Generic;
	using System.Linq;
	using Common.Events;
	using Common.Extensions;
	using Common.ViewModelInfrastructure;
	using Data.Interfaces;
	using EnsureThat;
	using JetBrains.Annotations;
	using Prism.Logging;
	using Services.Contracts.CurrentDocument;
	using Services.Presentation.Contracts;
	using Services.Presentation.Contracts.Events;

	public class DeleteTupleCommand : Command
	{
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IDocumentEditorState _documentEditorState;
		private readonly ILoggerFacade _logger;

		public DeleteTupleCommand([NotNull] ICurrentDocumentService currentDocumentService,
									[NotNull] IDocumentEditorState documentEditorState,
									[NotNull] ILoggerFacade logger)
		{
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
			Ensure.That(logger, nameof(logger)).IsNotNull();

			_currentDocumentService = currentDocumentService;
			_documentEditorState = documentEditorState;
			_logger = logger;
		}

		public override bool CanExecute(object parameter)
		{
			if (!_documentEditorState.IsCurrentSegmentEditable || _currentDocumentService.CurrentDocument.IsDPMDocument)
			{
				return false;
			}

			if (!(parameter is IEnumerable<IXbrlDisplayItem> parameterList))
			{
				return false;
			}

			return GetTupleContainerList(parameterList).Any();
		}

		/// <summary>
		/// Selected tuples take priority: if any are in the selection, exactly those are returned
		/// and any tags in it are ignored. Otherwise each distinct TupleRef on the selected items
		/// is followed up the parent chain to the outermost tuple. For example, a tag in tuple B,
		/// where B's TupleRef is A and A's TupleRef is empty, yields A. A selection with no tuples
		/// and no TupleRefs yields an empty sequence.
		/// </summary>
		private IEnumerable<IXbrlTuple> GetTupleContainerList(IEnumerable<IXbrlDisplayItem> parameterList)
		{
			var returnList = new List<IXbrlTuple>();
			// Reuses the parameter when it is already a list, so it is enumerated only once.
			var items = parameterList as IList<IXbrlDisplayItem> ?? parameterList.ToList();
			var selectedTuples = items.OfType<IXbrlTuple>().ToList();

			if (selectedTuples.Any())
			{
				returnList = new List<IXbrlTuple>(selectedTuples);
			}
			else
			{
				var tupleRefs = items.Where(tag => !string.IsNullOrEmpty(tag.TupleRef)).Select(tag => tag.TupleRef).ToList();

				if (!tupleRefs.Any())
				{
					return Enumerable.Empty<IXbrlTuple>();
				}

				var listTupleContainers = tupleRefs.Distinct().ToList();
				foreach (var tupleRef in listTupleContainers)
				{
					var tupleContainer = _currentDocumentService.CurrentDocument.XbrlTuples.Find(tupleRef);

					// Climbs through parents until one has an empty TupleRef, which marks the
					// top-level container.
					while (!string.IsNullOrEmpty(tupleContainer.TupleRef))
					{
						tupleContainer = _currentDocumentService.CurrentDocument.XbrlTuples.Find(tupleContainer.TupleRef);
					}

					returnList.Add(tupleContainer);
				}
			}

			return returnList;
		}

		public override void Execute(object parameter)
		{
			_logger.Info("Delete tuple(s)");

			if (!(parameter is IEnumerable<IXbrlDisplayItem> parameterList))
			{
				return;
			}

			var tupleContainerList = GetTupleContainerList(parameterList);

			foreach (var tupleContainer in tupleContainerList)
			{
				// Members are detached by clearing TupleRef rather than deleted; child tuples of a
				// removed container become top-level tuples.
				foreach (var tupleItem in _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByTupleRef(tupleContainer.Id))
				{
					tupleItem.TupleRef = string.Empty;
					_currentDocumentService.CurrentDocument.XbrlTags.Update(tupleItem);
				}

				foreach (var tupleItem in _currentDocumentService.CurrentDocument.XbrlTuples.GetTuplesByTupleRef(tupleContainer.Id))
				{
					tupleItem.TupleRef = string.Empty;
					_currentDocumentService.CurrentDocument.XbrlTuples.Update(tupleItem);
				}

				_currentDocumentService.CurrentDocument.XbrlTuples.Remove(tupleContainer);
			}

			_currentDocumentService.CurrentDocument.XbrlTags.SaveChanges();
			_currentDocumentService.CurrentDocument.XbrlTuples.SaveChanges();
			DomainEvents.Raise(new ChangeSelectionRequestedEvent());
			_currentDocumentService.CurrentDocument.IsDirty = true;
		}
	}
}
