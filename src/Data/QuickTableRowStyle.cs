using Common;

namespace Data
{
    /// <summary>
    /// The formatting of the row
    /// </summary>
    public enum QuickTableRowStyle : byte
    {
        /// <summary>
        /// Default is zero, so an unassigned row uses ordinary formatting.
        /// </summary>
        Default,

        Subtotal,

        [LocalizableDescription("EnumsQuickTableRowStyleGrandTotal")]
        GrandTotal
    }
}
