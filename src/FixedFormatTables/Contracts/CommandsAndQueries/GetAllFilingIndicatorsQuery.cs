/*
 * Query with no fields beyond the document id given to its base class.
 */
using System;
using Common;

namespace FixedFormatTables.Contracts.CommandsAndQueries
{
    public sealed class GetAllFilingIndicatorsQuery : DocumentQueryBase
    {
        public GetAllFilingIndicatorsQuery(Guid documentId) : base(documentId) { }
    }
}
