/*
 * Leaves the table-of-figures update to the base command and only raises a tags-synchronization
 * event when execution ends.
 */
using System.Diagnostics.CodeAnalysis;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using Common.Events;
using Services.Contracts.Events;
using DevExpress.XtraRichEdit.API.Native;
using Common.DevExpressExtensions;

namespace GalveRia.Commands.OverrideInEditor
{
   [ExcludeFromCodeCoverage]
   internal sealed class CustomUpdateTableOfFiguresCommand : UpdateTableOfFiguresCommand
   {
      public CustomUpdateTableOfFiguresCommand(IRichEditControl control)
        : base(control)
      {
      }

      protected override void NotifyEndCommandExecution(ICommandUIState state)
      {
         // Raised before the base end notification, on each execution.
         DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

         base.NotifyEndCommandExecution(state);
      }
   }
}
