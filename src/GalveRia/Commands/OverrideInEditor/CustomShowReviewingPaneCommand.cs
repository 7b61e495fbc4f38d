/*
 * Raises the tag-synchronization event when the reviewing-pane command ends, ahead of the base
 * end-of-execution notification.
 */
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowReviewingPaneCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowReviewingPaneCommand : ShowReviewingPaneCommand
    {
        public CustomShowReviewingPaneCommand(IRichEditControl control) : base(control) { }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Unconditional. It is raised even if nothing in the document changed, and before the
            // base call.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
