/*
 * Holds one flat row of text fields describing a tag in a report review, with a flag marking
 * hidden tags.
 */
using Common.ViewModelInfrastructure;

namespace Data
{
    public sealed class ReviewReportTagItem
    {
        public string ContainerID { get; set; }
        public string PrimaryTag { get; set; }
        public string SecondaryTags { get; set; }
        public string Period { get; set; }
        public string Entity { get; set; }
        public string Value { get; set; }
        public bool IsHidden { get; set; }
    }

}
