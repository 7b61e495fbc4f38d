using Common;

namespace Data
{
    /// <summary>
    /// An enum to identify file types
    /// </summary>
    public enum SupportedFileType : byte
    {
        /// <summary>
        /// Zero is the default, meaning the file type is not recognised.
        /// </summary>
        NotSet = 0,

        [LocalizableDescription("EnumsSupportedFileTypeRad")]
        Rad,

        [LocalizableDescription("EnumsSupportedFileTypeDocx")]
        WordDocX,

        [LocalizableDescription("EnumsSupportedFileTypeRat")]
        Rat,

        Html
    }
}
