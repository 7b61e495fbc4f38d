/*
 * Read-only view of one filing indicator: id, XBRL and condition strings, optional table codes,
 * filing state and a reported flag.
 */
using System;
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using SuccincT.Options;

namespace FixedFormatTables.Contracts
{
    public interface IFilingIndicator
    {
        Guid Id { get; }
        string XbrlValue { get; }
        string ConditionValue { get; }
        Option<IReadOnlyCollection<string>> TableCodes { get; }
        FilingState FilingState { get; }
        bool IsReported { get; }
    }
}
