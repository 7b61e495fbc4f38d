using System;
using System.Collections.Generic;
using System.Linq;
using Common.Commands;
using Data.DocumentSegments;
using Data.Interfaces;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts.DocumentTables;
using Telerik.Windows.Documents.Model;
using EnsureThat;

// ReSharper disable CanBeReplacedWithTryCastAndCheckForNull

namespace GalveRia.Commands
{
    /// <summary>
    /// Base class for commands that implement align on decimals logic.
    /// </summary>
    internal abstract class AlignOnDecimalsCommandBase : AsyncRelayCommand
    {
        private readonly IDocumentTableSelectionService _tableSelectionService;
        private readonly IMessageService _messageService;
        protected readonly ICurrentDocumentService CurrentDocumentService;
        protected readonly IDecimalTabStopService DecimalTabStopService;

        /// <summary>
        /// Initializes a command that implements align on decimals logic.
        /// </summary>
        /// <param name="currentDocumentService">The <see cref="ICurrentDocumentService" />.</param>
        /// <param name="tableSelectionService">The <see cref="IDocumentTableSelectionService" />.</param>
        /// <param name="messageService">The <see cref="IMessageService" />.</param>
        /// <param name="decimalTabStopService">The <see cref="IDecimalTabStopService" />.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="currentDocumentService" /> or <paramref name="tableSelectionService" /> or <paramref name="messageService" /> or <paramref name="decimalTabStopService" /> is <c>null</c>.
        /// </exception>
        protected AlignOnDecimalsCommandBase(ICurrentDocumentService currentDocumentService, IDocumentTableSelectionService tableSelectionService, IMessageService messageService, IDecimalTabStopService decimalTabStopService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(tableSelectionService, nameof(tableSelectionService)).IsNotNull();
            Ensure.That(decimalTabStopService, nameof(decimalTabStopService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            CurrentDocumentService = currentDocumentService;
            _tableSelectionService = tableSelectionService;
            _messageService = messageService;
            DecimalTabStopService = decimalTabStopService;

            // Execute and CanExecute are wired here, so the derived class's override of Execute
            // becomes the command's action through virtual dispatch.
            InitializeDelegates(Execute, CanExecute);
        }

        public bool CanExecute()
        {
            // Short-circuit order matters: GetSelectedTableCells casts and dereferences
            // CurrentDocument, which must be checked for null first.
            return IsFreeFormatDocumentOpen()
                   && GetSelectedTableCells().Any();
        }

        /// <summary>
        /// Executes the logic for the command.
        /// </summary>
        public abstract void Execute();

        protected void Execute(Func<IEnumerable<TableCell>, RadDocument, TableCellStopUpdateResult> action)
        {
            // Cells and document are read at execution time, not cached from CanExecute, so the
            // action always works on the selection current when the command runs.
            TableCellStopUpdateResult result = action(GetSelectedTableCells(), GetCurrentSegment().Content);
            // Only this one result is reported to the user; every other result value ends the
            // command silently.
            if (result == TableCellStopUpdateResult.NoCellsFromFixedColumnsFound)
            {
                _messageService.ShowInformation(Properties.Resources.AlignOnDecimalsNoFixedColumnCellsMessage);
            }
        }

        private bool IsFreeFormatDocumentOpen()
        {
            // DPM documents are excluded, so the command is only available in free-format
            // documents.
            return CurrentDocumentService.CurrentDocument != null && !CurrentDocumentService.CurrentDocument.IsDPMDocument;
        }

        private IEnumerable<TableCell> GetSelectedTableCells()
        {
            IRaSegmentContent currentSegment = GetCurrentSegment();

            // Only a segment held as the former editor's document has a Content; the editor's own
            // documents (NewContent) offer no table cells to these services, so nothing is selected.
            return currentSegment?.Content == null
                ? Enumerable.Empty<TableCell>()
                : _tableSelectionService.GetSelectedTableCells(currentSegment.Content.Selection);
        }

        private IRaSegmentContent GetCurrentSegment()
        {
            // Throws InvalidCastException if the current document does not implement
            // IDocumentSegmentsContainer, and NullReferenceException if no document is open.
            return ((IDocumentSegmentsContainer)CurrentDocumentService.CurrentDocument).CurrentSegment;
        }



    }
}
