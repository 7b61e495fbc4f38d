/*
 * Guid-identified entity carrying an optional TimeStamp that may be null.
 */
#region Usings

using System;

#endregion

namespace Common
{
    public interface IVersionable : IIdentity, IIdentity<Guid>
    {
        DateTime? TimeStamp { get; set; }
    }
}
