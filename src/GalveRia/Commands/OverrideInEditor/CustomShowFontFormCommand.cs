/*
 * Limits the font dialog command to a RichEditControl that is editable and whose parent is a
 * visible Grid, replacing whatever enabled state the base command computed.
 */
using DevExpress.Utils.Commands;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    internal sealed class CustomShowFontFormCommand : ShowFontFormCommand
    {
        public CustomShowFontFormCommand(IRichEditControl control)
            : base(control)
        {
        }

        protected override void UpdateUIStateCore(ICommandUIState state)
        {
            base.UpdateUIStateCore(state);

            // Any other control type or parent, a hidden Grid, or a read-only editor disables the
            // command.
            state.Enabled = Control is RichEditControl { Parent: System.Windows.Controls.Grid { IsVisible: true }, ReadOnly: false };
        }
    }
}
