using Common;
using Common.Helpers;

namespace Data
{
    /// <summary>
    /// The span of the line
    /// </summary>
    public enum QuickTableLineSpan : byte
    {
        /// <summary>
        /// Zero is the default; the attribute marks it as a member to skip.
        /// </summary>
        [IgnoreEnumMember]
        NotSet = 0,

        WholeTable,

        NumericColumns
    }
}
