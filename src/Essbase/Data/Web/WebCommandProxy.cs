namespace Essbase.Data.Web
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Essbase.EssbaseQueryService;
    using Internal;
    using Interfaces;
    using EnsureThat;

    internal sealed class WebCommandProxy : WebProxyBase, IEssbaseCommand, IDisposable
    {
        private readonly WebConnectionProxy _connection;
        private readonly Query _query;

        public WebCommandProxy(WebConnectionProxy connection, WebUri cubeUri, string query)
        {
            EnsureThat.Ensure.That(connection, nameof(connection)).IsNotNull();
            EnsureThat.Ensure.That(cubeUri, nameof(cubeUri)).IsNotNull();
            EnsureThat.Ensure.That(query, nameof(query)).IsNotNullOrWhiteSpace();

            _connection = connection;
            _query = new Query()
            {
                Options = DefaultQueryOptions,
                Text = query,
                URI = cubeUri
            };
        }

        /// <summary>
        /// Returns the last cell of the result, or null when the result has no cells; in grid mode,
        /// rows without data are skipped.
        /// </summary>
        public object ReadValue()
        {
            var result = _connection.Execute(_query);
            if (_query.Options.resultFormat == ResultFormat.DataSet)
            {
                return result.MDDataSet.Data.LastOrDefault()?.Value;
            }
            else
            {
                return result.Grid.row.LastOrDefault(c => c.data != null)?.data.Value;
            }
        }

        /// <summary>
        /// Returns one entry per cell or row in server order; null entries and rows without data
        /// become null values, so the count matches the result.
        /// </summary>
        public IReadOnlyList<object> ReadValues()
        {
            var result = _connection.Execute(_query);
            if (_query.Options.resultFormat == ResultFormat.DataSet)
            {
                return result.MDDataSet.Data.Select(d => d?.Value).ToList();
            }
            else
            {
                return result.Grid.row.Select(r => r.data?.Value).ToList();
            }
        }

        /// <summary>
        /// The value is discarded; the call only runs the query, so any service error still
        /// surfaces.
        /// </summary>
        void IEssbaseCommand.Read() => ReadValue();

        void IDisposable.Dispose()
        {
        }

        private static class ResultFormat
        {
            public const string Grid = nameof(Grid);
            public const string DataSet = nameof(DataSet);
        }

        // NOTE: Queries should put numeric cell values in to XML format. According with Oracle essbase recommendations GRID format has issues with reading numeric cell values, but MDDataSet runs queries quickly. It's most important for the outer layer when reading numeric cells.
        // https://docs.oracle.com/cd/E57185_01/AICNU/ch_consume_queryservice.html
        // Avoid using GRID report format when reading a large number of numeric cells. GRID format returns numeric values with added formatting. Use MDDataSet format to run queries more rapidly.
        private static readonly QueryOptions DefaultQueryOptions = CreateDefaultQueryOptions();
        
        /// <summary>
        /// DataSet is the default format, so ReadValue and ReadValues take the MDDataSet branch
        /// unless these options change.
        /// </summary>
        private static QueryOptions CreateDefaultQueryOptions() => new QueryOptions()
        {
            hideRestrictedData = true,
            formattedCellValue = true,
            processMissingCells = true,
            resultFormat = ResultFormat.DataSet,
        };
    }
}
