namespace Data
{
    using Common;
    using Data.Enums;
    using SuccincT.Options;
    using System.Collections.Generic;

    /// <summary>
    /// XBRL fact with its context parts: period, entity, unit and dimension members.
    /// </summary>
    public interface IXbrlFact : IIdentity<string>
    {
        string FactName { get; }

        DataType DataType { get; set; }

        string XbrlType { get; }

        IList<BaseDomainMemberReference> ScenarioContent { get; set; }

        /// <summary>
        /// Segment members are read-only to callers, while scenario members form an editable list.
        /// </summary>
        IReadOnlyList<BaseDomainMemberReference> SegmentContent { get; set; }

        XbrlPeriod PeriodReference { get; set; }

        string EntityRef { get; set; }

        string UnitRef { get; set; }

        /// <summary>
        /// Ties the fact to a tag anchor in the document.
        /// </summary>
        string AnchorId { get; }

        //Cache
        (string TupleRef, double TupleOrder) Tuple { get; }

        /// <summary>
        /// The facts footnote Id. This is only set after loading the
        /// document or upon submission.
        /// </summary>
        Option<string> FootnoteId { get; set; }
    }
}
