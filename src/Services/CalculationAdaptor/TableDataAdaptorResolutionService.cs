/*
 * Chooses the data adaptor for a table: typed-dimension-driven tables always get a manual adaptor,
 * while fixed tables look at the connections their tag anchors name. The distinct ConnectionId
 * values of the table's anchors are matched to the document's connections, and unknown ids are
 * dropped. Exactly one Excel or Sql connection must remain; otherwise the table falls back to a
 * manual adaptor. With that connection, the first anchor using it decides the result: Sql gives a
 * Sql adaptor with a new data object of the anchor's adaptor type, and Excel gives a named-range
 * adaptor over the anchor's own data only when its configuration has a Prefix.
 */
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.CalculationAdaptor;
using Services.Contracts.Data;
using SuccincT.Options;
using System.Collections.Generic;
using System.Linq;

namespace Services.CalculationAdaptor
{
    internal sealed class TableDataAdaptorResolutionService : ITableDataAdaptorResolutionService
    {
        private readonly IDataService _dataService;

        public TableDataAdaptorResolutionService(IDataService dataService)
        {
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            this._dataService = dataService;
        }

        public TableDataAdaptor GetTableDataAdaptor(IRatDocument document, ITableReference tableReference)
        {
            if (tableReference.IsTypedDimensionDriven)
            {
                return this.CreateTableManualDataAdaptor();
            }

            return this.GetFixedTableDataAdaptor(document, tableReference);
        }

        private TableDataAdaptor CreateTableManualDataAdaptor()
        {
            // Manual adaptors carry no connection id and a fresh data object created for the
            // ManualDataAdaptor type name.
            return new TableDataAdaptor(TableDataAdaptorType.Manual,
                                                        this.CreateDataAdaptorDataObject(typeof(ManualDataAdaptor).FullName),
                                                        Option<string>.None());
        }

        private IGenericDataObject CreateDataAdaptorDataObject(string dataAdaptorType)
        {
            return this._dataService.GetDataObject(null, dataAdaptorType);
        }

        private TableDataAdaptor GetFixedTableDataAdaptor(IRatDocument document, ITableReference tableReference)
        {
            var tableConnections = GetTableConnections(document, tableReference);
            // Two matching connections, such as one Excel and one Sql, leave none selected and so
            // give a manual adaptor, as does having none.
            return tableConnections
                .TrySingle(c => IsExcelConnection(c) || IsSqlConnection(c))
                .MatchResult(c => this.GetTableDefaultDataAdaptor(document, tableReference, c), this.CreateTableManualDataAdaptor);
        }

        private static IEnumerable<DataAdaptors.Common.Contracts.IGenericDataConnection> GetTableConnections(IRatDocument document, ITableReference tableReference)
        {
            return GetConnectionIds(document.TagAnchors.GetAnchorsByTableId(tableReference.ReferenceId))
                .Select(ci => TryFindConnection(document, ci))
                .Choose();
        }

        private static IEnumerable<string> GetConnectionIds(IEnumerable<ITagAnchor> tagAnchors)
        {
            // A set, so several anchors sharing one connection count once, and anchors without a
            // ConnectionId entry are skipped; three anchors naming A, A and B yield A and B.
            var connectionIds = new HashSet<string>();
            foreach (var ta in tagAnchors)
            {
                string connectionId;
                if (ta.Data.Configuration.TryGetValue("ConnectionId", out connectionId))
                {
                    connectionIds.Add(connectionId);
                }
            }

            return connectionIds;
        }

        private static Option<DataAdaptors.Common.Contracts.IGenericDataConnection> TryFindConnection(IRatDocument document, string connectionId)
        {
            // The first connection whose UniqueId equals the id, or none, which Choose then drops.
            return document.Connections.Items.TryFirst(c => c.UniqueId == connectionId);
        }

        private static bool IsExcelConnection(DataAdaptors.Common.Contracts.IGenericDataConnection connection)
        {
            return connection.ConnectionType.ContainsOrdinalIgnoreCase("Excel");
        }

        private static bool IsSqlConnection(DataAdaptors.Common.Contracts.IGenericDataConnection connection)
        {
            return connection.ConnectionType.ContainsOrdinalIgnoreCase("Sql");
        }

        private TableDataAdaptor GetTableDefaultDataAdaptor(IRatDocument document, ITableReference tableReference, DataAdaptors.Common.Contracts.IGenericDataConnection connection)
        {
            var anchors = document.TagAnchors.GetAnchorsByTableId(tableReference.ReferenceId);
            return anchors.TryFirst(ta =>
            {
                string connectionId;
                return ta.Data.Configuration.TryGetValue("ConnectionId", out connectionId) && connectionId == connection.UniqueId;
            })
            .MatchResult(
                ta => this.GetTableDefaultDataAdaptor(connection, ta),
                this.CreateTableManualDataAdaptor);
        }

        private TableDataAdaptor GetTableDefaultDataAdaptor(DataAdaptors.Common.Contracts.IGenericDataConnection connection, ITagAnchor connectionTagAnchor)
        {
            // Sql is tested first, so a type matching both checks is handled as Sql; anything else
            // reaching here is treated as Excel.
            if (IsSqlConnection(connection))
            {
                return new TableDataAdaptor(TableDataAdaptorType.Sql, this.CreateDataAdaptorDataObject(connectionTagAnchor.Data.AdaptorType), connection.UniqueId);
            }
            else
            {
                if (!connectionTagAnchor.Data.Configuration.ContainsKey("Prefix"))
                {
                    return this.CreateTableManualDataAdaptor();
                }
                else
                {
                    // Reuses the anchor's existing data object rather than creating one, unlike
                    // the Sql and manual cases.
                    return new TableDataAdaptor(TableDataAdaptorType.ExcelNamedRange, connectionTagAnchor.Data, connection.UniqueId);
                }
            }
        }
    }
}
