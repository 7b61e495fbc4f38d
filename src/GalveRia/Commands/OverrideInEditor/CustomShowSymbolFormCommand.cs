/*
 * Extends the symbol dialog command so every completion raises the tag-synchronization event
 * before the base end-of-execution notification.
 */
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands.Internal;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using Services.Contracts.Events;
using Common.Events;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.Utils.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowSymbolFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowSymbolFormCommand : ShowSymbolFormCommand
    {
        public CustomShowSymbolFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // No check of whether a symbol was inserted; the event is raised each time the command
            // ends.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
