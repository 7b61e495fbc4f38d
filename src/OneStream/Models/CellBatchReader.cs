/*
 * Reads cell values for a set of data objects with a single API call. One request string is built
 * that names the connection's cube and, for each data object, a member script made from the
 * dimensions the connection has. The string is sent through the API service, and each returned
 * amount becomes an invariant-culture string, with the "NoData" marker turned into an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common.Extensions;
using Data;
using OneStream.Services;

namespace OneStream.Models
{
    public sealed class CellBatchReader : ICellBatchReader
    {
        private const string EmptyValue = "NoData";
        private readonly IOneStreamApiService _oneStreamApiService;

        public CellBatchReader(IOneStreamApiService oneStreamApiService)
        {
            _oneStreamApiService = oneStreamApiService;
        }

        public IReadOnlyList<string> RetrieveDataCells(OneStreamDataConnection connection, IReadOnlyCollection<IGenericDataObject> dataObjects)
        {
            // Values come back in the order the service returns its cells, and there is one string
            // per returned cell.
            return _oneStreamApiService.RetrieveCellValues(connection, GetDataCellRetrievalVariable(connection, dataObjects)).Select(ToInvariant).ToList();
        }

        private static string GetDataCellRetrievalVariable(OneStreamDataConnection connection, IEnumerable<IGenericDataObject> dataObjects)
        {
            // Only dimensions the connection has are used, kept in OneStreamDimension.All order,
            // and each is written as ScriptName#[label].
            void AppendMemberScript(StringBuilder buffer, IGenericDataObject dataObject, OneStreamDataConnection dataConnection) =>
                buffer.AppendJoin(":", OneStreamDimension.All.Where(dataConnection.HasDimension), dataObject, AppendMemberScriptDimension);

            void AppendMemberScriptDimension(StringBuilder buffer, OneStreamDimension dimension, IGenericDataObject dataObject) =>
                buffer.Append(dimension.ScriptName).Append("#[").Append(dimension.GetLabel(dataObject)).Append("]");

            var builder = new StringBuilder("REST_CubeName=[");
            builder.Append(connection.Cube);
            builder.Append("], REST_MemberScript=[[");
            builder.AppendJoin(",", dataObjects, connection, AppendMemberScript);
            builder.Append("]]");

            return builder.ToString();
        }

        private static string ToInvariant(CellValue value) =>
            !Equals(value.Amount, EmptyValue) ? Convert.ToString(value.Amount, CultureInfo.InvariantCulture) : string.Empty;
    }

    /// <summary>
    /// One entry of a batch read's cell table; the amount is left untyped until it is converted.
    /// </summary>
    public sealed class CellValue
    {
        public object Amount { get; set; }
    }
}
