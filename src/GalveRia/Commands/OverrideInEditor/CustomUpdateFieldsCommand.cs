/*
 * Runs the base update of all fields, then, inside a BeginUpdateDocument and EndUpdateDocument
 * pair on the caret's sub-document, calls AddPlaceholderToMissingFieldValues. When execution ends
 * it raises a tags-synchronization event before the base end notification.
 */
using System.Diagnostics.CodeAnalysis;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit;
using Common.DevExpressExtensions;
using Common.Events;
using Services.Contracts.Events;

namespace GalveRia.Commands.OverrideInEditor
{
   [ExcludeFromCodeCoverage]
   internal sealed class CustomUpdateFieldsCommand : UpdateFieldsCommand
   {
      public CustomUpdateFieldsCommand(IRichEditControl control)
         : base(control)
      {
      }

      /// <summary>
      /// Overrides Execute rather than ExecuteCore, so the placeholder pass runs only after
      /// base.Execute has returned.
      /// </summary>
      public override void Execute()
      {
         base.Execute();

         //add {BUILTIN} to field with result but without code
         var _subDocument = Control.Document.CaretPosition.BeginUpdateDocument();

         _subDocument.AddPlaceholderToMissingFieldValues();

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
