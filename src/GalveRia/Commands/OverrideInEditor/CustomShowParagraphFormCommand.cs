/*
 * Overrides the paragraph dialog command to decide its enabled state from the hosting layout and
 * the read-only flag. It also raises the tag-synchronization event when the command ends.
 */
using Services.Contracts.Events;
using Common.Events;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using RichEditControl = DevExpress.Xpf.RichEdit.RichEditControl;
using System.Windows.Controls;
using System.Windows;

namespace GalveRia.Commands.OverrideInEditor
{
    /// <summary>
    /// ShowParagraphFormCommand overridden to persist changes in the Tag properties.
    /// </summary>
    internal sealed class CustomShowParagraphFormCommand : ShowParagraphFormCommand
    {
        public CustomShowParagraphFormCommand(IRichEditControl control)
            : base(control) { }


        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);

            // Replaces the base Enabled value instead of combining with it. The command is enabled
            // only when the control sits directly in a visible Grid and is not read-only. A
            // non-WPF control gives null for both tests, so it is disabled.
            state.Enabled = ((Control as RichEditControl)?.Parent as Grid)?.IsVisible == true
                            && (Control as RichEditControl)?.ReadOnly == false;
        }


        protected override void NotifyEndCommandExecution(ICommandUIState state)
        {
            // Raised before the base call on every completion.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());
            base.NotifyEndCommandExecution(state);
        }
    }
}
