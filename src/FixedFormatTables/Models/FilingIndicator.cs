/*
 * Immutable record of one filing indicator: its id, XBRL value, condition value, optional table
 * codes, filing state and whether the document reported data for it. Every property is get-only
 * and set once in the constructor. The table codes come in as an optional list and are exposed as
 * an optional read-only collection.
 */
using System;
using System.Collections.Generic;
using Common.Extensions;
using FixedFormatTables.Contracts;
using SuccincT.Options;

namespace FixedFormatTables.Models
{
    internal sealed class FilingIndicator : IFilingIndicator
    {
        public FilingIndicator(Guid id, string xbrlValue, string conditionValue, 
            Option<List<string>> tableCodes, FilingState filingState, bool isReported)
        {
            Id = id;
            XbrlValue = xbrlValue;
            ConditionValue = conditionValue;
            TableCodes = tableCodes.FastMap(tc => tc.Clone().ToReadOnly());
            FilingState = filingState;
            IsReported = isReported;
        }

        public Guid Id { get; }

        public string XbrlValue { get; }

        public string ConditionValue { get; }

        public Option<IReadOnlyCollection<string>> TableCodes { get; }

        public FilingState FilingState { get; }

        public bool IsReported { get; }
    }
}
