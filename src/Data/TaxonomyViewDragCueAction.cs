namespace Data
{
    public enum TaxonomyViewDragCueAction : byte
    {
        /// <summary>
        /// NotSet is zero, so a default value shows no drag cue.
        /// </summary>
        NotSet,
        TagWord,
        TagParagraph,
        TagTableCell,
        TagTableRow,
        TagMultipleTableCells,
        TagSegmentItem,
        // Other versions' members, which 032's DragCueActionToImageConverter names.
        ReplaceText,
        Split,
        TableInsertColumnAfter,
        TableInsertRowBefore,
        TableInsertRowAfter,
        Tagging,
        // Other versions' files (032's secondary tags view) name this member.
        Add
    }
}
