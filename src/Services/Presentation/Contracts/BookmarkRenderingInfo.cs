/*
 * Carries, as public fields, what rendering one bookmark needs: its range and piece table, its
 * period, read-only, tagging, anchor and suppression flags, its balance type, its highlighting
 * mode and its adaptor type. The constructor copies the range's start and length into integer
 * fields. Later changes to the range do not reach those integers.
 */
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using SuccincT.Options;
using TaxonomyData.Enums;
using Common.Enums;

namespace Services.Presentation.Contracts
{
    public sealed class BookmarkRenderingInfo
    {
        public FixedRange FixedRange; // FixedRange Start/Length are not being updated if FixedRange is being stored in external data structures
        public int FixedRangeStart;
        public int FixedRangeLength;
        public int FixedRangeEnd;
        public PieceTable PieceTable;
        public bool IsPreviousPeriod;
        public bool IsReadonly;
        public bool IsAnchorBookmark;
        public bool IsSuppressionBookmark;
        public Option<ContentSuppressionType> ContentSuppressionType;
        public BalanceType BalanceType;
        public BookmarkHighlightingMode HighlightingMode;
        public string AdaptorType;
        public bool IsTagged;

        #region Constructors

        public BookmarkRenderingInfo(FixedRange fixedRange, PieceTable pieceTable, bool isPreviousPeriod, bool isReadonly,
            bool isTagged, bool isAnchorBookmark, BalanceType balanceType, BookmarkHighlightingMode highlightingMode, string adaptorType = null,
            bool isSuppressionBookmark = false, Option<ContentSuppressionType> contentSuppressionType = null)
        {
            FixedRange = fixedRange;
            FixedRangeStart = fixedRange.Start;
            FixedRangeLength = fixedRange.Length;
            // The end is inclusive. For example, start 10 and length 5 give 10 + 5 - 1 = 14, while
            // a zero-length range gives an end one before its start.
            FixedRangeEnd = FixedRangeStart + FixedRangeLength - 1;
            PieceTable = pieceTable;
            IsPreviousPeriod = isPreviousPeriod;
            IsReadonly = isReadonly;
            IsAnchorBookmark = isAnchorBookmark;
            IsSuppressionBookmark = isSuppressionBookmark;
            // A null argument becomes an explicit None, so the field never holds null. The
            // parameter defaults to null because a default parameter value must be a compile-time
            // constant.
            ContentSuppressionType = contentSuppressionType ?? Option<ContentSuppressionType>.None();
            BalanceType = balanceType;
            HighlightingMode = highlightingMode;
            AdaptorType = adaptorType;
            IsTagged = isTagged;
        }

        #endregion // Constructors
    }
}
