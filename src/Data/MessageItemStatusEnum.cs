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

        Warning,

        // Other versions' files use these (032's UpdateImportTemplateService).
        GoodConfiguring,

        ChangedConfiguring,

        ToAdd
    }
}
