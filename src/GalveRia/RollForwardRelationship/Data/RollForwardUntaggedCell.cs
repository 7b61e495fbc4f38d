/*
 * Records a table cell's X/Y position together with tag and period facts about its anchor. All of
 * these are read once, in the constructor.
 */
using Common.Extensions;
using Data;

namespace GalveRia.RollForwardRelationship.Data
{
    internal sealed class RollForwardUntaggedCell
    {
        public RollForwardUntaggedCell(int x, int y, ITagAnchor tagAnchor)
        {
            X = x;
            Y = y;
            TagAnchor = tagAnchor;
            // True when the anchor carries at least one tag.
            HasXbrlTags = tagAnchor.Tags.IsNotEmpty();
            // True only when the period's CategoryId equals 2.
            IsCurrentPeriod = tagAnchor.Data.TaggingContext.Period.CategoryId == 2;
            Role = tagAnchor.Data.TaggingContext.Period.Role;
            DataType = tagAnchor.Data.Type;
            AdaptorType = tagAnchor.Data.AdaptorType;
        }

        public ITagAnchor TagAnchor { get; }

        public int X { get; }

        public int Y { get; }

        public bool HasXbrlTags { get; }

        public bool IsCurrentPeriod { get; }

        public TaxonomyData.PeriodRole Role { get; }

        public string DataType { get; }

        public string AdaptorType { get; }
    }
}
