/*
 * Holds one XBRL filing indicator fact, whose fact name and XBRL type are both fixed to
 * find:filingIndicator, together with its value, negation flag, entity, period and an optional
 * explicit list of table codes. Whether the fact applies to a table is decided by that explicit
 * list when it is present. When the list is absent, ConditionValue is treated as a table-code
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Enums;
using Common.Extensions;
using EnsureThat;
using SuccincT.Options;

namespace Data
{
    public sealed class FilingIndicatorFact : IXbrlFact
    {
        public FilingIndicatorFact(string xbrlValue, bool isNegative, string entity, XbrlPeriod period, string conditionValue, Option<IReadOnlyCollection<string>> tableCodes)
        {
            XbrlValue = xbrlValue;
            IsNegative = isNegative;
            // A new GUID is drawn per instance, so two facts built from identical arguments still
            // get different Ids, and AnchorId mirrors it.
            Id = $"{Guid.NewGuid().ToString()}";
            EntityRef = entity;
            PeriodReference = period;
            ConditionValue = conditionValue;
            // A supplied collection is run through Clone().ToReadOnly() before being stored; an
            // empty option stays empty.
            TableCodes = tableCodes.FastMap(tc => tc.Clone().ToReadOnly());
        }

        public string XbrlValue { get; }

        public bool IsNegative { get; }

        public string Id { get; }

        public string FactName => "find:filingIndicator";

        public DataType DataType { get; set; }

        public string XbrlType => "find:filingIndicator";

        public IList<BaseDomainMemberReference> ScenarioContent { get; set; } = new List<BaseDomainMemberReference>();

        public IReadOnlyList<BaseDomainMemberReference> SegmentContent { get; set; } = new List<BaseDomainMemberReference>();

        public string UnitRef { get; set; } = String.Empty;

        public XbrlPeriod PeriodReference { get; set; }

        public string EntityRef { get; set; }

        public string AnchorId => Id;

        public (string TupleRef, double TupleOrder) Tuple { get; }

        public Option<string> FootnoteId { get; set; }

        public string ConditionValue { get; }

        public Option<IReadOnlyCollection<string>> TableCodes { get; }

        public bool IsAssociatedWithTable(string tableCode)
        {
            // With explicit codes the test is exact membership; without them it is a prefix test,
            // e.g. ConditionValue "C 01" matches "C 01.00".
            return TableCodes.MatchResult(tc => tc.Contains(tableCode), tableCode.StartsWith(ConditionValue));
        }

        public IEnumerable<string> GetTableCodes()
        {
            // Without explicit codes the single ConditionValue is yielded as the only code.
            return TableCodes.MatchResult(tc => tc, ConditionValue.Yield());
        }
    }
}
