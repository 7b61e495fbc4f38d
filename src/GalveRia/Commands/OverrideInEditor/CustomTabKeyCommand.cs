/*
 * Raises the tag-synchronization event at the end of each Tab-key command, before the base
 * end-of-execution notification.
 */
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Commands.Internal;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// TabKeyCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomTabKeyCommand : TabKeyCommand
    {
        public CustomTabKeyCommand(IRichEditControl control)
            : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Runs on every Tab-key execution, whatever the key ended up doing, and before the
            // base handling.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
