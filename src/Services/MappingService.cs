/*
 * Holds the document passed to LoadMappingTableData and resolves each operation against that
 * document's mapping tables, picking a table by its identifier type. Before any document is loaded
 * no table is found, so several methods return empty, false or nothing. RestoreMappingTables seeds
 * five table types from the document's entities, units and default periods, adding only the types
 * the document does not already have. GetMappingTableData flattens a table into one row view model
 * per root entry and records the entry id behind each cell. SaveMappingTable rebuilds the table
 * from such rows and reuses those recorded ids, so the links between entries survive the round
 * trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EnsureThat;
using Data;
using Services.Contracts.Mapping;
using Services.Properties;
using TaxonomyData;

namespace Services
{
    internal sealed class MappingService : IMappingService
    {
        /// <summary>
        /// These two set the span of the PeriodYear table. It starts four years before the previous
        /// period's year and stops just short of five years after the current period's year.
        /// </summary>
        private const int PeriodYearMappingTablePreviousYearsCount = 4;
        private const int PeriodYearMappingTableNextYearsCount = 5;

        /// <summary>
        /// IsClosingPeriod matches these category ids to find the previous and the current closing
        /// period.
        /// </summary>
        private const int PreviousPeriodCategoryId = 1;
        private const int CurrentPeriodCategoryId = 2;

        /// <summary>
        /// Stays null until LoadMappingTableData runs. GetMappingTables reads it, so every table
        /// lookup depends on it.
        /// </summary>
        private IRatDocument _loadedDocument;
        /// <summary>
        /// GetMappingTableData calls this once per root entry, so each row gets its own view model.
        /// </summary>
        private readonly Func<DataRowViewModel> _dataRowViewModelFactory;

        public MappingService(Func<DataRowViewModel> dataRowViewModelFactory)
        {
            Ensure.That(dataRowViewModelFactory, nameof(dataRowViewModelFactory)).IsNotNull();

            _dataRowViewModelFactory = dataRowViewModelFactory;
        }

        /// <summary>
        /// Appends a cell with a freshly generated GUID id, linking the given column to the given
        /// root entry. The root entry id can be the one returned by AddMappedValueToRootColumn.
        /// </summary>
        public void AddMappedData(string connectionColumnID, string rootColumnEntryID,
            string mappedValueToAdd, MappingIdentifierType mappingIdentifierType)
        {
            MappingTable mappingTable = GetMappingTable(mappingIdentifierType);
            var newEntry = new MappingEntry(Guid.NewGuid().ToString(), connectionColumnID, mappedValueToAdd, rootColumnEntryID);
            mappingTable.MappedData.Add(newEntry);
        }

        public string AddMappedValueToRootColumn(string mappedVal, MappingIdentifierType mappingIdentifierType)
        {
            MappingTable mappingTable = GetMappingTable(mappingIdentifierType);  
            string uniqueIdForMappedValue = Guid.NewGuid().ToString();
            // The new root entry copies its column id from the first existing root entry. The
            // table must therefore already hold at least one root row, because First throws
            // InvalidOperationException on an empty list.
            mappingTable.RootData.Add(new DataEntry(uniqueIdForMappedValue, mappingTable.RootData.First().ColumnId, mappedVal));
            return uniqueIdForMappedValue;
        }

        public MappingTable GetMappingTable(MappingIdentifierType mappingIdentifierType)
        {
            // Returns the first table of the requested type. Returns null when there is none,
            // including when no document is loaded.
            return GetMappingTables().FirstOrDefault(t => t.Type == mappingIdentifierType);
        }

        public void UpdateColumnHeaders(IRatDocument loadedDocument)
        {
            // This works on the document it is given, not the loaded one. Each of its tables is
            // told that its connections changed.
            if (loadedDocument == null)
            {
                return;
            }

            foreach (var table in loadedDocument.MappingTables.Items)
            {
                table.OnConnectionChanged();
            }
        }

        public string GetMappedValueUniqueIdOfRootColumn(MappingIdentifierType mappingIdentifierType, string mappedVal)
        {
            // Finds the first root entry whose text equals mappedVal and returns that entry's id.
            // Returns null when nothing matches.
            return GetMappingTable(mappingIdentifierType).RootData.FirstOrDefault(dat => dat.MappedValue == mappedVal)?.UniqueId;
        }

        public bool IsColumnDeletable(MappingIdentifierType type, string columnId)
        {
            var mappingTable = GetMappingTable(type);
            if (mappingTable == null)
            {
                return false;
            }

            // True only when some column with this id exists and is marked deletable. An unknown
            // id gives false.
            return
                mappingTable.Columns.Where(c => c.UniqueId == columnId).Any(c => c.IsDeletable);            
        }

        public string GetMappedValue(MappingIdentifierType type, string columnId, string value, bool useUniqueId)
        {
            var mappingTable = GetMappingTable(type);
            // Without a table the lookup yields an empty string rather than null.
            return mappingTable != null ? mappingTable.GetMappedValue(columnId, value, useUniqueId) : string.Empty;
        }

        public IEnumerable<DataRowViewModel> GetMappingTableData(MappingIdentifierType type)
        {
            MappingTable mappingTable = GetMappingTable(type);

            if (mappingTable == null)
            {
                return Enumerable.Empty<DataRowViewModel>();
            }

            var tableView = new List<DataRowViewModel>();
            // Builds one row per root entry, in RootData order. Each row holds the root value plus
            // every mapped cell linked to that entry's id.
            foreach (var rootEntry in mappingTable.RootData)
            {
                IEnumerable<MappingEntry> dataRows = mappingTable.MappedData
                    .Where(me => me.RootColumnEntryId == rootEntry.UniqueId);

                DataRowViewModel row = _dataRowViewModelFactory();
                // The root value goes under the root column's id. ColumnToIdMappings keeps the
                // entry id so SaveMappingTable can restore it later.
                row[rootEntry.ColumnId] = rootEntry.MappedValue;
                // save connection data
                row.ColumnToIdMappings.Add(rootEntry.ColumnId, rootEntry.UniqueId);
                foreach (MappingEntry data in dataRows)
                {
                    // The displayed value comes from the table's lookup by the root value with
                    // useUniqueId false, not straight from data.MappedValue.
                    row[data.ColumnId] = mappingTable
                        .GetMappedValue(data.ColumnId, rootEntry.MappedValue, false);
                    // save connection data
                    row.ColumnToIdMappings.Add(data.ColumnId, data.UniqueId);
                }

                tableView.Add(row);
            }
            return tableView;
        }

        public void SaveMappingTable(MappingIdentifierType type, IEnumerable<DataRowViewModel> tableRows)
        {
            MappingTable mappingTable = GetMappingTable(type);

            if (mappingTable == null)
            {
                return;
            }

            // Both lists are emptied and then rebuilt from the rows, so any entry not represented
            // in tableRows is dropped.
            mappingTable.RootData.Clear();
            mappingTable.MappedData.Clear();
            // For each row, the root cell becomes a new root entry, and a null cell becomes an
            // empty string. Its id comes from the row's recorded mapping when one exists;
            // otherwise it keeps whatever id the DataEntry constructor gave it.
            foreach (var tableRow in tableRows)
            {
                    // process root column
                var rootEntry = new DataEntry(mappingTable.RootColumn)
                {
                    MappedValue = tableRow[mappingTable.RootColumn.UniqueId] != null ? tableRow[mappingTable.RootColumn.UniqueId].ToString() : String.Empty
                };

                // check if the root column has teh value for unique id in mapping taables 
                
                if (tableRow.ColumnToIdMappings.ContainsKey(mappingTable.RootColumn.UniqueId))
                    rootEntry.UniqueId = tableRow.ColumnToIdMappings[mappingTable.RootColumn.UniqueId];   

                // The root entry must be added first, because every mapped entry below links to
                // its UniqueId.
                mappingTable.RootData.Add(rootEntry);  
   
                    // process mapped columns
                foreach (var mappingTableMappedColumn in mappingTable.Columns)
                {
                    // Creates one entry for every column in Columns, even if the row had no cell
                    // for that column. Such a cell saves as an empty string.
                    var mappedEntry = new MappingEntry(mappingTableMappedColumn)
                    {
                        RootColumnEntryId = rootEntry.UniqueId,
                        MappedValue = tableRow[mappingTableMappedColumn.UniqueId] != null ? tableRow[mappingTableMappedColumn.UniqueId].ToString() : string.Empty
                    };

                    // Reusing the recorded id keeps the identity the cell had when the rows were
                    // built.
                    if (tableRow.ColumnToIdMappings.ContainsKey(mappingTableMappedColumn.UniqueId))
                    {
                        mappedEntry.UniqueId = tableRow.ColumnToIdMappings[mappingTableMappedColumn.UniqueId];
                    }
                    mappingTable.MappedData.Add(mappedEntry);
                }
            }
        }

        public void AddMappingTableColumn(MappingIdentifierType type, string columnId, string headerText)
        {
            // Columns added through this overload are not deletable.
            AddMappingTableColumn(type, columnId, headerText, false);
        }

        public void AddMappingTableColumn(MappingIdentifierType type, string columnId, string headerText, bool isDeletable)
        {
            MappingTable mappingTable = GetMappingTable(type);
            if (mappingTable == null)
            {
                return;
            }

            // Nothing is added when the table type does not exist.
            mappingTable.AddColumn(new MappingColumn
            {
                UniqueId = columnId,
                HeaderText = headerText,
                IsDeletable = isDeletable
            });

            // Gives the new column one cell per existing root entry, so every row stays complete.
            // For example, a unit table with root value X gets X in the new column.
            foreach (var dataEntry in mappingTable.RootData)
            {
                mappingTable.MappedData.Add(new MappingEntry(Guid.NewGuid().ToString(),columnId,
                    GetDefaultMappingEntry(mappingTable.Type, dataEntry.MappedValue), dataEntry.UniqueId));
            }

            // Structure listeners are notified only after the new cells exist.
            mappingTable.OnStructureChanged();
        }

        private string GetDefaultMappingEntry(MappingIdentifierType mappingIdentifierType, string rootEntryValue)
        {
            // Month tables get the "[Year]" placeholder. Every other type copies the root value
            // into the new cell.
            if (mappingIdentifierType == MappingIdentifierType.PeriodMonth)
            {
                return "[Year]";
            }

            return rootEntryValue;
        }

        public void RemoveMappingTableColumn(MappingIdentifierType type, string columnId)
        {
            MappingTable mappingTable = GetMappingTable(type);

            // A missing table is ignored.
            mappingTable?.RemoveColumn(columnId);
        }

        public IEnumerable<MappingTable> GetMappingTables()
        {
            // With no loaded document this yields an empty sequence instead of null.
            return _loadedDocument?.MappingTables.Items ?? Enumerable.Empty<MappingTable>();
        }

        public void LoadMappingTableData(IRatDocument document)
        {
            // The field is stored even when null, which clears any previous document. Tables are
            // restored only for a non-null document.
            this._loadedDocument = document;

            if (this._loadedDocument == null)
            {
                return;
            }

            RestoreMappingTables(this._loadedDocument);
        }

        public void RestoreMappingTables(IRatDocument document)
        {
            // All five candidate tables are built up front, including ones the document already
            // has. Only the missing types are added in the final loop.
            var tableList = new List<MappingTable>
            {
                CreateEntityIdentifierTable(document),
                CreatePeriodYearTable(document),
                CreatePeriodMonthTable(),
                CreateUnitTable(document),
                CreatePeriodTimeTable(document)
            };

            // Takes a snapshot of the types present before anything is added, for the check in the
            // final loop.
            ICollection<MappingIdentifierType> existingTableTypes = document.MappingTables.Items.Select(t => t.Type).ToList();

            MappingTable CreateEntityIdentifierTable(IRatDocument ratDocument)
            {
                return CreateMappingTable(MappingIdentifierType.EntityIdentifier, Resources.MappingServiceEntityIdentifierColumnHeader, ratDocument.Entities.Select(e => e.EntityIdentifier));
            }

            MappingTable CreateMappingTable(MappingIdentifierType type, string header, IEnumerable<string> mappedValues)
            {
                // The nested initializer sets the header on the RootColumn instance the table
                // already owns.
                MappingTable table = new MappingTable(type)
                {
                    RootColumn =
                    {
                        HeaderText = header
                    }
                };
                // Each value becomes a root entry tied to the root column. Duplicate values become
                // separate entries.
                foreach (string str in mappedValues)
                {
                    table.RootData.Add(new DataEntry(table.RootColumn)
                    {
                        MappedValue = str
                    });
                }
                return table;
            }

            MappingTable CreatePeriodYearTable(IRatDocument ratDocument)
            {
                // Formats years with the invariant culture so the text stays the same on every
                // machine.
                return CreateMappingTable(MappingIdentifierType.PeriodYear, Resources.MappingServicePeriodYearColumnHeader, PeriodYearMapping(ratDocument).Select(y => y.ToString(CultureInfo.InvariantCulture)));
            }

            MappingTable CreatePeriodTimeTable(IRatDocument ratDocument)
            {
                return CreateMappingTable(MappingIdentifierType.PeriodTime, Resources.MappingServicePeriodTimeColumnHeader, PeriodTimeMapping(ratDocument));
            }

            MappingTable CreatePeriodMonthTable()
            {
                // Month values are the plain strings "1" to "12", with no leading zero.
                return CreateMappingTable(MappingIdentifierType.PeriodMonth, Resources.MappingServicePeriodMonthColumnHeader, Enumerable.Range(1, 12).Select(monthIndex => monthIndex.ToString()));
            }

            MappingTable CreateUnitTable(IRatDocument ratDocument)
            {
                // Keeps only non-divided units whose numerator is in the active list and is
                // shares, currency or pure.
                IEnumerable<XbrlUnit> units = ratDocument.Units.Where(u => u.Numerator.InActiveList
                                                                && (u.Numerator.Type == MeasureType.Shares || u.Numerator.Type == MeasureType.Currency || u.Numerator.Type == MeasureType.Pure)
                                                                && !u.IsDivide);
                return CreateMappingTable(MappingIdentifierType.UnitValue, Resources.MappingServiceUnitValueColumnHeader, units.Select(currency => currency.Numerator.Value));
            }

            IEnumerable<int> PeriodYearMapping(IRatDocument ratDocument)
            {
                int currentPeriodYear = GetCurrentPeriodYear(ratDocument);
                int previousPeriodYear = GetPreviousPeriodYear(ratDocument);
                // With a previous year of Y-1 and a current year of Y, this yields Y-5 through
                // Y+4, which is ten years. The upper bound is exclusive.
                for (int yearIndex = previousPeriodYear - PeriodYearMappingTablePreviousYearsCount; yearIndex < currentPeriodYear + PeriodYearMappingTableNextYearsCount; yearIndex++)
                {
                    yield return yearIndex;
                }
            }

            IEnumerable<string> PeriodTimeMapping(IRatDocument ratDocument)
            {
                int currentPeriodYear = GetCurrentPeriodYear(ratDocument);
                int previousPeriodYear = GetPreviousPeriodYear(ratDocument);
                // Yields a "yearMmonth" string for each month of each year, both bounds inclusive.
                // Years Y-1 and Y give 24 values, from "Y-1M1" to "YM12".
                for (int yearIndex = previousPeriodYear; yearIndex <= currentPeriodYear; yearIndex++)
                {
                    for (int monthIndex = 1; monthIndex <= 12; monthIndex++)
                    {
                        yield return string.Format("{0}M{1}", yearIndex, monthIndex);
                    }
                }
            }

            // Existing tables are left untouched, so edited mappings are kept when a document is
            // restored again.
            foreach (MappingTable table in tableList)
            {
                if (!existingTableTypes.Contains(table.Type))
                {
                    document.MappingTables.Add(table);
                }
            }
        }

        public bool SetMappedValue(MappingIdentifierType type, string columnId, string rootCoulmnId, string value,
            string newValue)
        {
            MappingTable mappingTable = GetMappingTable(type);
            // Gives false when the table is missing, without calling it.
            return mappingTable != null && mappingTable.SetMappedValue(columnId, rootCoulmnId, value, newValue);
        }

        public bool CheckForDuplicates(MappingIdentifierType mappingIdentifierType, string newValueToInsert)
        {
            MappingTable mappingTable = GetMappingTable(mappingIdentifierType);
            // Gives false when no table of that type exists.
            return mappingTable?.CheckIfTheValueAlreadyExistsInRootData(newValueToInsert, mappingIdentifierType) ?? false;
        }

        public bool IsSameUniqueValueExists(MappingIdentifierType mappingIdentifierType, string uniqueRowId, string uniqueIdForColumn)
        {
            MappingTable mappingTable = GetMappingTable(mappingIdentifierType);
            return mappingTable?.CheckIfSameUniqueValueExists(uniqueRowId, uniqueIdForColumn) ?? false;
        }

        public bool CheckValueAlreadyExistsInTheCurrentColumn(MappingIdentifierType tableType, string value)
        {
            MappingTable mappingTable = GetMappingTable(tableType);
            // Checks the root data the same way CheckForDuplicates does.
            return mappingTable != null && (mappingTable?.CheckIfTheValueAlreadyExistsInRootData(value, tableType) ?? false);
        }
        private static int GetCurrentPeriodYear(IRatDocument document)
        {
            // Exactly one default closing period must have the current category. Single throws
            // when there is none or more than one. The year is taken from the period's start date.
            XbrlPeriod closingPeriod = document.Periods.Single(p => IsClosingPeriod(p, CurrentPeriodCategoryId));
            return closingPeriod.StartDate.Year;
        }
        private static int GetPreviousPeriodYear(IRatDocument document)
        {
            // When the document has no comparative periods, or the count is null or zero, the
            // previous year is one less than the current year.
            if ((document.ComparativePeriodsCount ?? 0) <= 0)
            {
                return GetCurrentPeriodYear(document) - 1;
            }

            // Otherwise, exactly one default closing period of the previous category must exist.
            XbrlPeriod closingPeriod = document.Periods.Single(p => IsClosingPeriod(p, PreviousPeriodCategoryId));
            return closingPeriod.StartDate.Year;
        }

        private static bool IsClosingPeriod(XbrlPeriod period, int periodCategoryId)
        {
            // A closing period here is a default duration period, with the NotApplicable role, in
            // the requested category.
            return period.Type == TaxonomyData.Enums.PeriodType.Duration && period.Role == PeriodRole.NotApplicable && period.IsDefault &&
                   period.CategoryId == periodCategoryId;
        }
    }
}
