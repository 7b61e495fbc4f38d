/*
 * Bundles one piece of split tag data: a start and an end document position, the text and flags
 * copied from a SplitTagDataTextResult, and the anchor, category, data type and taxonomy node
 * details supplied by the caller. Two derived values, TextForInsertion and DataRangeLength, choose
 * between stored values according to those flags. Dispose only marks the object as disposed and
 * suppresses finalization.
 */
namespace Data
{
    using System;
    using Common.Extensions;
    using DevExpress.XtraRichEdit.API.Native;
    using Enums;
    using SuccincT.Options;

    public class SplitTagData : IDisposable
    {
        private bool _isDisposed;

        /// <summary>
        /// Positions come from the parameters, not from the container's own StartPosition and
        /// EndPosition. IsUpperCaseText is read once here, so later changes to the container do not
        /// reach this object.
        /// </summary>
        public SplitTagData(SplitTagDataTextResult tagDataContainer, DocumentPosition tagDataPossibleStartPosition,
            DocumentPosition tagDataPossibleEndPosition, Option<string> tagAnchorName, DataType dataType, string category, 
            bool isPositionInsideTable, string taxonomyNodeName)
        {
            Start = tagDataPossibleStartPosition;
            End = tagDataPossibleEndPosition;
            Text = tagDataContainer.Text;
            IsUpperCaseText = tagDataContainer.IsUpperCaseText;
            TagAnchorName = tagAnchorName;
            RequiresInsertion = tagDataContainer.RequiresInsertion;
            ShouldClearAssociatedCell = tagDataContainer.ShouldClearAssociatedCell;
            RequiresTagging = tagDataContainer.RequiresTagging;
            IsShortDateFormat = tagDataContainer.IsShortDateFormat;
            TagDataType = dataType;
            Category = category;
            IsPositionInsideTable = isPositionInsideTable;
            DoesContainFieldInRange = tagDataContainer.DoesContainFieldInRange;
            TaxonomyNodeName = taxonomyNodeName;
        }

        public DocumentPosition Start { get; set; }

        public DocumentPosition End { get; set; }

        public string Text { get; set; }

        public bool IsUpperCaseText { get; set; }

        public Option<string> TagAnchorName { get; }

        /// <summary>
        /// The anchor name, when present, replaces Text only when insertion is needed without
        /// tagging; in every other case Text is used as is.
        /// </summary>
        public string TextForInsertion =>
            RequiresInsertion && !RequiresTagging
                ? TagAnchorName.OrValue(Text)
                : Text;

        public bool RequiresInsertion { get; set; }

        public bool ShouldClearAssociatedCell { get; set; }

        public DataType TagDataType { get; set; }

        public string Category { get; set; }

        public bool RequiresTagging { get; set; }

        public bool IsPositionInsideTable { get; set; }

        public bool IsShortDateFormat { get; set; }

        /// <summary>
        /// The constructor does not set AnchorRef or AdaptorType, so both stay null until assigned.
        /// </summary>
        public string AnchorRef { get; set; }

        public string AdaptorType { get; set; }

        /// <summary>
        /// For numeric data with no field inside, when the text is shorter than the span between
        /// Start and End, this returns the text length. For example, Start 10, End 18 and Text
        /// "1,234" give 5 instead of 8. In every other case it returns the full span.
        /// </summary>
        public int DataRangeLength
        {
            get
            {
                if (TagDataType == DataType.Numeric && Text.Length < End.ToInt() - Start.ToInt() &&
                    !DoesContainFieldInRange)
                {
                    return Text.Length;
                }

                return End.ToInt() - Start.ToInt();
            }
        }

        public bool DoesContainFieldInRange { get; set; }

        public string TaxonomyNodeName { get; }

        #region Implementation of IDisposable

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            GC.SuppressFinalize(this);
            _isDisposed = true;
        }

        #endregion Implementation of IDisposable
    }
}
