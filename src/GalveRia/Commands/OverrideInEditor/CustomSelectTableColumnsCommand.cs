/*
 * Narrows when the select-table-columns command is available, adding the requirement that the
 * current selection suits table operations.
 */
using System.Diagnostics.CodeAnalysis;
using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;

namespace GalveRia.Commands.OverrideInEditor
{
    [SuppressMessage("ReSharper", "ArrangeThisQualifier")]
    internal sealed class CustomSelectTableColumnsCommand : SelectTableColumnsCommand
    {
        public CustomSelectTableColumnsCommand(IRichEditControl control) : base(control)
        {
        }

        protected override void UpdateUIStateCore(DevExpress.Utils.Commands.ICommandUIState state)
        {
            base.UpdateUIStateCore(state);
            // With &=, a state the base already disabled stays disabled. A control that is not the
            // WPF RichEditControl yields null, and null == true is false, so the command is
            // disabled.
            state.Enabled &= (Control as DevExpress.Xpf.RichEdit.RichEditControl)?.IsSelectionSuitableForTableOperations() == true;
        }
    }
}
