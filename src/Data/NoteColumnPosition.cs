/*
 * Where a note column sits in a table; each member has a LocalizableDescription key formed from
 * EnumsNoteColumnPosition and the member name.
 */
using Common;

namespace Data
{
    public enum NoteColumnPosition : byte
    {
        [LocalizableDescription("EnumsNoteColumnPositionStart")]
        Start,
        [LocalizableDescription("EnumsNoteColumnPositionEnd")]
        End,
        [LocalizableDescription("EnumsNoteColumnPositionAfterDescription")]
        AfterDescription
    }
}
