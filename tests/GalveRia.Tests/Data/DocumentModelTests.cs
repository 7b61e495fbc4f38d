/*
 * Builds small document-model objects by hand and checks their derived values: the ordering and
 * ancestry queries on a segment tree, the display code and de-duplication of cell codes, period
 * end dates and XBRL equality, and the fallback of scale lookup.
 */
using System;
using System.Linq;
using Data;
using Data.DocumentSegments;
using TaxonomyData.Enums;
using Xunit;

namespace GalveRia.Tests.Data
{
    /// <summary>
    /// The rules of the document model: a segment tree lists its items in tree order, cell codes
    /// read as their rc-codes do and a table's codes are not repeated in its cells, a duration
    /// keeps its end date, and unknown scales fall back to thousands (with the scales' texts read
    /// from the part's resources).
    /// </summary>
    public class DocumentModelTests
    {
        [Fact]
        public void SegmentTreeListsItemsInTreeOrderAndFoldersNearestFirst()
        {
            var root = new RaSegmentHierarchyRoot(Guid.NewGuid());
            var outer = new RaSegmentFolder(Guid.NewGuid()) { Order = 1, Parent = root };
            var inner = new RaSegmentFolder(Guid.NewGuid()) { Order = 0, Parent = outer };
            var first = new RaSegment(Guid.NewGuid()) { Order = 0, Parent = root };
            var last = new RaSegment(Guid.NewGuid()) { Order = 1, Parent = inner };
            // Children are added outer before first, yet first comes first in every listing, so
            // order follows Order, not insertion; the walk is depth-first, with a folder listed
            // before its contents.
            root.Children.Add(outer);
            root.Children.Add(first);
            outer.Children.Add(inner);
            inner.Children.Add(last);

            Assert.Equal(new IRaSegmentItem[] { first, outer, inner, last }, root.GetSegmentItems());
            Assert.Equal(new IRaSegmentItem[] { first, last }, root.GetSegments());
            // Ancestors run from the nearest folder upward and stop before the root; a segment
            // directly under the root has none.
            Assert.Equal(new IRaSegmentFolder[] { inner, outer }, root.GetAncestorFolders(last.Id));
            Assert.Empty(root.GetAncestorFolders(first.Id));
        }

        [Fact]
        public void CellCodesReadAsRcCodesAndRepeatNoCodeOfTheirTable()
        {
            var cell = new TableCellData();
            var tableCodes = new[] { new CellCode(Axis.Sheet, "EUR", CellCodeSchema.EBA) };
            var cellCodes = new[]
            {
                new CellCode(Axis.Y, "010", CellCodeSchema.RC),
                new CellCode(Axis.X, "C0020", CellCodeSchema.RC),
                new CellCode(Axis.Z, "EUR", CellCodeSchema.EBA)
            };
            // The Z code and the table's Sheet code share the text EUR; whichever step merges
            // them, three codes are expected to remain.
            foreach (var code in cellCodes.Union(tableCodes))
            {
                cell.CellCodes.Add(code);
            }

            // Trace: the EUR code leads, Y code 010 is shown with an r prefix, then the X code
            // C0020 follows as written.
            Assert.Equal("EUR r010 C0020", cell.CellCode);
            Assert.Equal(3, cell.CellCodes.Count);
        }

        [Fact]
        public void DurationKeepsItsEndAndInstantsWithTheSameDateMatch()
        {
            var duration = new XbrlPeriod { Type = PeriodType.Duration, StartDate = new DateTime(2020, 1, 1), EndDate = new DateTime(2020, 12, 31) };
            // Clearing the end of a duration is expected to leave the end date as it was set.
            duration.EndDate = null;
            var instant = new XbrlPeriod { Type = PeriodType.Instant, StartDate = new DateTime(2020, 12, 31) };
            var sameInstant = new XbrlPeriod { Type = PeriodType.Instant, StartDate = new DateTime(2020, 12, 31) };

            Assert.Equal(new DateTime(2020, 12, 31), duration.EndDate);
            // A clone must compare equal under XbrlEquals, and so must two instants built from the
            // same start date.
            Assert.True(XbrlPeriod.XbrlEquals(duration, (XbrlPeriod)duration.Clone()));
            Assert.True(XbrlPeriod.XbrlEquals(instant, sameInstant));
        }

        [Fact]
        public void UnknownScalesFallBackToThousands()
        {
            Assert.Same(Scale.Millions, Scale.GetScale(6));
            // 5 has no scale of its own, so it falls back to thousands, as does a string that does
            // not parse as a number; the non-empty short description shows that the scale text
            // loads.
            Assert.Same(Scale.Thousands, Scale.GetScale(5));
            Assert.Same(Scale.Thousands, Scale.GetScale("not a number"));
            Assert.False(string.IsNullOrEmpty(Scale.Millions.ShortDescription));
        }
    }
}
