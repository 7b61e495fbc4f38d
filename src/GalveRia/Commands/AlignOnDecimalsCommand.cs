using System.Windows.Input;
using GalveRia.Commands.Contracts;
using Common.Commands;
using Data.Interfaces;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts.DocumentTables;

namespace GalveRia.Commands
{
    /// <summary>
    /// Implements a command that manages alignment of cells in the selected document table.
    /// </summary>
    internal sealed class AlignOnDecimalsCommand : AlignOnDecimalsCommandBase, IAlignOnDecimalsCommand, ICommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlignOnDecimalsCommand" /> class.
        /// </summary>
        /// <param name="currentDocumentService">The <see cref="ICurrentDocumentService" />.</param>
        /// <param name="tableSelectionService">The <see cref="IDocumentTableSelectionService" />.</param>
        /// <param name="messageService">The <see cref="IMessageService" />.</param>
        /// <param name="decimalTabStopService">The <see cref="IDecimalTabStopService" />.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="currentDocumentService" /> or <paramref name="tableSelectionService" /> or <paramref name="messageService" /> or <paramref name="decimalTabStopService" /> is <c>null</c>.
        /// </exception>
        public AlignOnDecimalsCommand(ICurrentDocumentService currentDocumentService, IDocumentTableSelectionService tableSelectionService, IMessageService messageService, IDecimalTabStopService decimalTabStopService)
          : base(currentDocumentService, tableSelectionService, messageService, decimalTabStopService)
        { }

        /// <summary>
        /// Executes logic that aligns decimals according to document table's settings.
        /// </summary>
        public override void Execute()
        {
            // The indentation is read from the document's table settings each time the command
            // runs, so a settings change applies to the next alignment without recreating the
            // command.
            Execute((cells, document) => DecimalTabStopService.Align(cells, document, GetDocumentTabStopIndentation()));
        }

        /// <summary>
        /// CanExecute guarantees a document is open before Execute can run, which is why the null
        /// warning on CurrentDocument is suppressed here; calling this directly with no document
        /// open would throw.
        /// </summary>
        private double GetDocumentTabStopIndentation()
        {
            // ReSharper disable once PossibleNullReferenceException
            return CurrentDocumentService.CurrentDocument.TableSettings.DecimalTabStopIndentation;
        }
    }
}
