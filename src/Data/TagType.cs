/*
 * Tag placement kinds; NotSet, at 0, is the default.
 */
namespace Data
{
    public enum TagType : byte
    {
        NotSet,

        DocumentBlock,

        DocumentInline,

        Inline
    }
}
