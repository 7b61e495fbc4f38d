/*
 * Runs the base field update, then, inside a BeginUpdateDocument and EndUpdateDocument pair on the
 * caret's sub-document, calls AddPlaceholderToMissingFieldValues. When execution ends it raises a
 * tags-synchronization event before the base end notification.
 */
using System.Diagnostics.CodeAnalysis;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit;
using Common.Events;
using Common.DevExpressExtensions;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
   [ExcludeFromCodeCoverage]
   internal sealed class CustomUpdateFieldCommand : UpdateFieldCommand
   {
      public CustomUpdateFieldCommand(IRichEditControl control)
         : base(control)
      {
      }

      protected override void ExecuteCore()
      {
         base.ExecuteCore();

         //add {BUILTIN} to field with result but without code
         var _subDocument = Control.Document.CaretPosition.BeginUpdateDocument();

         _subDocument.AddPlaceholderToMissingFieldValues();

         // Must receive the same sub-document that BeginUpdateDocument returned, closing the
         // update.
         Control.Document.CaretPosition.EndUpdateDocument(_subDocument);
      }

      protected override void NotifyEndCommandExecution(ICommandUIState state)
      {
         // Raised before the base notification on every execution.
         DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

         base.NotifyEndCommandExecution(state);
      }
   }
}
