#region Usings

using Common.Constants;

#endregion

namespace Common.Enums
{
    /// <summary>
    /// Defines the type of content suppression
    /// </summary>
    public enum ContentSuppressionType : byte
    {
        /// <summary>
        /// For a given row, the value has to be suppressed
        /// </summary>
        RowSuppression,

        /// <summary>
        /// For a given column, the value has to be suppressed
        /// </summary>
        ColumnSuppression
    }
}
