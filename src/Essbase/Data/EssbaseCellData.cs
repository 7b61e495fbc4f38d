/*
 * Pairs one cell's value with its error info. The debugger display treats a null Value as the
 * error case and shows the error message instead of the value.
 */
using System.Diagnostics;

namespace Essbase.Data
{
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public sealed class EssbaseCellData
    {
        public EssbaseCellData(EssbaseErrorInfo errorInfo, string value)
        {
            ErrorInfo = errorInfo;
            Value = value;
        }

        public EssbaseErrorInfo ErrorInfo { get; }

        public string Value { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => Value == null ? $"[Error] {ErrorInfo.ErrorMessage}" : $"[Value] {Value}";
    }
}
