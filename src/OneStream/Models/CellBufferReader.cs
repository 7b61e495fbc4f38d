/*
 * Reads cell values by querying a buffer for a whole hypercube and then matching each data object
 * against the rows locally. A query built from the hypercube and connection goes through the API
 * service, and the returned rows are indexed by member script, ignoring case. For each data
 * object, a member script in buffer dimension order is then rebuilt and looked up. The result has
 * one string per data object in input order, and it is empty where no row matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OneStream.Services;
using Data;

namespace OneStream.Models
{
    internal sealed class CellBufferReader : ICellBufferReader
    {
        private readonly IOneStreamApiService _oneStreamApiService;

        public CellBufferReader(IOneStreamApiService oneStreamApiService)
        {
            _oneStreamApiService = oneStreamApiService;
        }

        public IReadOnlyList<string> RetrieveDataCells(OneStreamDataConnection connection, RequestHypercube hypercube, IReadOnlyCollection<IGenericDataObject> dataObjects)
        {
            var queryBuilder = new QueryBuilder();
            var generatedSql = queryBuilder.CreateQuery(hypercube, connection);

            var bufferValues = _oneStreamApiService.RetrieveBufferValues(connection, generatedSql);

            // ToDictionary throws if two rows have member scripts that differ only by letter case,
            // because the key comparison ignores case.
            var dataTable = bufferValues.ToDictionary(x => x.MemberScript, x => x.CellValue, StringComparer.InvariantCultureIgnoreCase);

            // One builder is shared by every object; GetBufferMemberScript clears it first, so
            // this relies on the Select running one object at a time.
            var buffer = new StringBuilder();
            return dataObjects.Select(d => GetBufferedDataCellValue(buffer, d, dataTable, connection)).ToList();
        }

        private static string GetBufferedDataCellValue(StringBuilder buffer, IGenericDataObject dataObject, IReadOnlyDictionary<string, object> dataTable, OneStreamDataConnection connection)
        {
            var memberScript = GetBufferMemberScript(buffer, dataObject, connection);
            return !dataTable.TryGetValue(memberScript, out var value) ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string GetBufferMemberScript(StringBuilder memberScript, IGenericDataObject dataObject, OneStreamDataConnection connection)
        {
            memberScript.Clear();

            // Every buffer dimension is written, and "None" fills in for any dimension the
            // connection lacks, so keys have the form "A#x:B#None". Labels are not bracketed here,
            // unlike in the batch request.
            foreach (var dimension in OneStreamDimension.BufferOrdered)
            {
                // The builder was just cleared, so a ':' goes before every dimension except the
                // first.
                if (memberScript.Length != 0)
                {
                    memberScript.Append(":");
                }

                memberScript.Append(dimension.ScriptName);
                memberScript.Append("#");
                memberScript.Append(connection.HasDimension(dimension) ? dimension.GetLabel(dataObject) : "None");
            }

            return memberScript.ToString();
        }
    }
}
