using System;

namespace Data
{
    [Serializable]
    public enum MessageItemStatusEnum : byte
    {
        /// <summary>
        /// Zero is the default, meaning no status has been assigned yet.
        /// </summary>
        NotSet = 0,

        Done,

        Error,

        Information,

        Warning
    }
}
