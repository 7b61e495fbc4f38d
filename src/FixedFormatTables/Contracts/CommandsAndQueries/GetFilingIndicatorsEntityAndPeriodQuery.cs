/*
 * Query carrying only a document id, passed straight to its base class constructor.
 */
using System;
using Common;

namespace FixedFormatTables.Contracts.CommandsAndQueries
{
    public sealed class GetFilingIndicatorsEntityAndPeriodQuery : DocumentQueryBase
    {
        public GetFilingIndicatorsEntityAndPeriodQuery(Guid documentId) : base(documentId) { }
    }
}
