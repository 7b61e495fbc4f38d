using System.Collections.Generic;
using System.Windows.Input;
using GalveRia.Commands.Contracts;
using Common.Commands;
using Common.DevExpressExtensions;
using Data.DocumentSegments;
using Data.Interfaces;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts.DocumentTables;
using Telerik.Windows.Documents.Model;

namespace GalveRia.Commands
{
    /// <summary>
    /// Implements a command that removes alignment on decimals.
    /// </summary>
    internal sealed class RemoveAlignOnDecimalsCommand : AlignOnDecimalsCommandBase, IRemoveAlignOnDecimalsCommand, ICommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveAlignOnDecimalsCommand" /> class.
        /// </summary>
        /// <param name="currentDocumentService">The <see cref="ICurrentDocumentService" />.</param>
        /// <param name="tableSelectionService">The <see cref="IDocumentTableSelectionService" />.</param>
        /// <param name="messageService">The <see cref="IMessageService" />.</param>
        /// <param name="decimalTabStopService">The <see cref="IDecimalTabStopService" />.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="currentDocumentService" /> or <paramref name="tableSelectionService" /> or <paramref name="messageService" /> or <paramref name="decimalTabStopService" /> is <c>null</c>.
        /// </exception>
        public RemoveAlignOnDecimalsCommand(ICurrentDocumentService currentDocumentService, IDocumentTableSelectionService tableSelectionService, IMessageService messageService, IDecimalTabStopService decimalTabStopService)
          : base(currentDocumentService, tableSelectionService, messageService, decimalTabStopService)
        { }

        /// <summary>
        /// Removes alignment on decimals on the selected table cells.
        /// </summary>
        public override void Execute()
        {
            // The shared Execute passes the selected cells of the current segment and that
            // segment's RadDocument; if the service reports that no fixed columns were found, the
            // user gets an information message instead of an error, so removal over unaligned
            // cells never throws from here.
            Execute((cells, document) => DecimalTabStopService.Remove(cells, document));
        }

    }
}
