/*
 * Gives each table in a group a row source backed by a SQL connection. The context id is looked up
 * first, then the SQL tables filed under that context, and the mapper pairs those SQL tables with
 * the group's tables. A matched table gets a source that carries the connection, context id,
 * mapping and the shared row reader, so its rows can be read later. An unmatched table gets an
 * empty source and its own warning. If no context is found, every table falls back to an empty
 * source and one warning is raised for the whole group.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Extensions;
using Data.Interfaces;
using Common.Extensions;
using GalveRia.DpmServices.Models;
using Services.Contracts.MessagePanel;
using Sql;
using Sql.Models;
using Sql.Properties;
using Sql.Services;

namespace GalveRia.DpmServices
{
    internal sealed class SqlVariableRowSourceResolver : ISqlVariableRowSourceResolver
    {
        private readonly ISqlImportService _sqlImportService;
        private readonly ISqlTableMapper _sqlTableMapper;
        private readonly ISqlRowReader _sqlRowReader;
        private readonly IMessagePanel _messagePanel;

        public SqlVariableRowSourceResolver(
            ISqlImportService sqlImportService, 
            ISqlTableMapper sqlTableMapper,
            ISqlRowReader sqlRowReader,
            IMessagePanel messagePanel)
        {
            _sqlImportService = sqlImportService;
            _sqlTableMapper = sqlTableMapper;
            _sqlRowReader = sqlRowReader;
            _messagePanel = messagePanel;
        }

        /// <summary>
        /// Pairs every table in the group with a source. Unmatched tables get an empty source and a
        /// warning, so the result always covers the whole group.
        /// </summary>
        public IReadOnlyCollection<(ITableEditor table, IVariableRowSource source)> Resolve(
            Sql.Models.SqlDataConnection sqlConnection,
            IReadOnlyCollection<ITableEditor> tableGroup)
        {
            var result = new List<(ITableEditor table, IVariableRowSource source)>();

            try
            {
                // Only the missing-context exception is caught. Other failures from the lookups
                // propagate to the caller.
                var contextId = _sqlImportService.FindContext(sqlConnection);
                // FindTables needs the context id from the call above, so the two lookups must run
                // in this order.
                var sqlTables = _sqlImportService.FindTables(sqlConnection, contextId);
                var mappings = _sqlTableMapper.Map(tableGroup, sqlTables);

                foreach (var table in tableGroup)
                {
                    // Tables are matched by reference equality. The first mapping wins if several
                    // refer to the same table.
                    var tableMapping = mappings.FirstOrDefault(m => m.DpmTable == table);
                    if (tableMapping != null)
                    {
                        // The source keeps the injected row reader, so every matched table reads
                        // its rows through the same reader instance.
                        result.Add((table, new SqlVariableRowSource(sqlConnection, contextId, tableMapping, _sqlRowReader)));
                    }
                    else
                    {
                        result.Add((table, new SqlEmptyVariableRowSource(sqlConnection)));
                        // The Table field uses GetTableName, while the message text uses
                        // Reference.Name together with the database and context id.
                        _messagePanel.AddMessage(new Data.MessageItem()
                        {
                            Status = Data.MessageItemStatusEnum.Warning,
                            Date = System.DateTime.Now,
                            Category = Data.MessageCategoryType.DataImport,
                            Table = table.Reference.GetTableName(),
                            Message = string.Format(
                                Resources.SqlTableHasNoCellsWarning,
                                sqlConnection.Database,
                                table.Reference.Name,
                                contextId)
                        });
                    }
                }
            }
            catch (SqlContextNotFoundException e)
            {
                // Each table still gets one entry, so callers see a result the same size and order
                // as the group.
                foreach (var table in tableGroup)
                {
                    result.Add((table, new SqlEmptyVariableRowSource(sqlConnection)));
                }

                // A single warning covers the whole group here, with no Table set, unlike the
                // per-table warnings above.
                _messagePanel.AddMessage(new Data.MessageItem()
                {
                    Status = Data.MessageItemStatusEnum.Warning,
                    Date = System.DateTime.Now,
                    Category = Data.MessageCategoryType.DataImport,
                    Message = e.Message
                });
            }
            
            return result;
        }
    }
}
