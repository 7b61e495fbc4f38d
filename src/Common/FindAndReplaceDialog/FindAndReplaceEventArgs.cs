/*
 * Carries the nullable result the dialog copies into its DialogResult.
 */
namespace Common.FindAndReplaceDialog
{
    using System;

    public class FindAndReplaceEventArgs : EventArgs
    {
        public bool? IsReplace { get; set; }
    }
}
