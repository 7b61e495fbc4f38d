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
        TagSegmentItem
    }
}
