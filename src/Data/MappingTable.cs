/*
 * Holds one mapping table made of a root column with its data entries, plus further columns whose
 * entries point back at root entries through RootColumnEntryId. Lookups search RootData first and
 * MappedData second, matching on column id and on either a unique id or a displayed value. When
 * nothing matches, they return an empty string or false. Adding or removing a column raises
 * StructureChanged, while ConnectionChanged is raised only when a caller invokes
 * OnConnectionChanged. Identity comes from Type alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Helpers;
using Kent.Boogaart.HelperTrinity;
using Kent.Boogaart.HelperTrinity.Extensions;

namespace Data
{
    public class MappingTable : IVersionable, IIdentity<Guid>, IEquatable<MappingTable>
    {
        /// <summary>
        /// Fixed identifiers, one per MappingIdentifierType, built by GuidHelper from the integers
        /// 1 to 5; Id returns the one that matches Type.
        /// </summary>
        public static readonly Guid EntityIdentifierId = GuidHelper.IntToGuid(1);
        //2016/02/09 GuidHelper を利用して、Guid を作成した
        public static readonly Guid PeriodYearId = GuidHelper.IntToGuid(2);
        public static readonly Guid PeriodMonthId = GuidHelper.IntToGuid(3);
        public static readonly Guid UnitValueId = GuidHelper.IntToGuid(4);
        public static readonly Guid PeriodTimeId = GuidHelper.IntToGuid(5);

        #region Constructor
        /// <summary>
        /// Every collection starts empty, so lookups on a new table return empty results rather
        /// than failing.
        /// </summary>
        public MappingTable(MappingIdentifierType type)
        {
            Type = type;
            RootColumn = new MappingColumn();
            Columns = new List<MappingColumn>();
            MappedData = new List<MappingEntry>();
            RootData = new List<DataEntry>();
        }
        #endregion Constructor

        #region Events
        public event EventHandler<EventArgs> StructureChanged;
        public event EventHandler<EventArgs> ConnectionChanged;
        #endregion Events

        #region Public Property

        public List<MappingColumn> Columns
        { get; set; }

        public MappingIdentifierType Type
        { get; set; }

        public List<MappingEntry> MappedData
        { get; set; }

        public MappingColumn RootColumn
        { get; set; }

        public List<DataEntry> RootData
        { get; set; }

        #endregion Public Property

        #region Methods

        public string GetRootId(string key)
        {
            // Takes the first root entry in that column. The null-coalescing turns both "no match"
            // and a null UniqueId into an empty string.
            return RootData.Where(entry => entry.ColumnId == key).Select(entry => entry.UniqueId).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Checks the validity of the value depending on the "MappingType".
        /// </summary>
        /// <param name="newValueToInsert">The userData value from the DataSheet.</param>
        /// <param name="type">MappingType to distinguish the types.</param>
        /// <returns></returns>
        public bool CheckIfTheValueAlreadyExistsInRootData(string newValueToInsert, MappingIdentifierType type)
        {
            // The duplicate check ignores case under the current culture, so "abc" matches an
            // existing "ABC".
            bool rtnValue = RootData.Any(entry => string.Equals(entry.MappedValue, newValueToInsert, StringComparison.CurrentCultureIgnoreCase));

            switch (type)
            {
                case MappingIdentifierType.PeriodYear:
                    if (!rtnValue)
                    {
                        // For years, true also means the value cannot be a year. For example,
                        // "2015" becomes "01/01/2015", which parses and gives false, while "20x5"
                        // fails to parse and gives true. Every other type, PeriodTime included,
                        // keeps only the duplicate result.
                        rtnValue = !DateTime.TryParse(@"01/01/" + newValueToInsert, out _);
                    }
                    break;
                case MappingIdentifierType.EntityIdentifier:
                    break;
                case MappingIdentifierType.PeriodMonth:
                    break;
                case MappingIdentifierType.UnitValue:
                    break;
            }
            return rtnValue;
        }


        public bool CheckIfSameUniqueValueExists(string uniqueRowId, string uniqueIdForColumn)
        {
            bool rtnValue = false;
            // A root entry matches on its own UniqueId, but a mapped entry matches when its
            // RootColumnEntryId equals uniqueRowId. The row id is therefore tested against the
            // root rows and against the rows linked to them.
            var uniqueValuesPresentInRootData =
                RootData.Where(entry => entry.ColumnId == uniqueIdForColumn && entry.UniqueId == uniqueRowId)
                    .Select(entry => entry.UniqueId)
                    .ToList();
            if (uniqueValuesPresentInRootData.Count > 0)
            {
                rtnValue = true;
            }
            else
            {
                var uniqueValuesPresentInMappedData =
                    MappedData.Where(
                        entry =>
                            entry.ColumnId == uniqueIdForColumn &&
                            entry.RootColumnEntryId == uniqueRowId)
                        .Select(entry => entry.UniqueId)
                        .ToList();
                if (uniqueValuesPresentInMappedData.Count > 0)
                {
                    rtnValue = true;
                }
            }
            return rtnValue;
        }

        public string GetMappedValue(string columnId, string value, bool useUniqueId)
        {
            if (!useUniqueId)
            {
                // Here value is a displayed root value compared with ==, so case matters. A mapped
                // value is returned only when exactly one root entry carries that value; zero or
                // several matches end in an empty string.
                List<DataEntry> rootEntry = RootData.Where(entry => entry.MappedValue == value).ToList();
                if (rootEntry.Count == 1)
                {
                    MappingEntry mappedData =
                        MappedData.FirstOrDefault(
                            mappedData =>
                                mappedData.RootColumnEntryId == rootEntry.First().UniqueId &&
                                mappedData.ColumnId == columnId);
                    if (mappedData != null)
                    {
                        return mappedData.MappedValue;
                    }
                }
            }
            else
            {
                // Here value is a unique id. The column's root data is tried before its mapped
                // data, so a root entry wins if both share the id.
                DataEntry rootEntry = RootData.FirstOrDefault(entry => entry.UniqueId == value && entry.ColumnId == columnId);
                if (rootEntry != null)
                {
                    return rootEntry.MappedValue;
                }
                MappingEntry mappedData =
                    MappedData.FirstOrDefault(
                        mappedData => mappedData.UniqueId == value && mappedData.ColumnId == columnId);
                if (mappedData != null)
                {
                    return mappedData.MappedValue;
                }
            }
            return string.Empty;
        }

        public void AddColumn(MappingColumn mappingColumn)
        {
            // There is no duplicate check, so the same column can be added twice.
            Columns.Add(mappingColumn);
            OnStructureChanged();
        }

        public void RemoveColumn(string columnId)
        {
            MappingColumn columnToRemove =
                Columns.Where(column => column.UniqueId == columnId).FirstOrDefault();
            if (columnToRemove != null)
            {
                // The removed column's mapped entries are deleted first, and ToList copies the
                // matches so MappedData can be changed inside the loop. Root data is left as it
                // is, and nothing is raised when no column has the id.
                foreach (
                    MappingEntry data in
                        MappedData.Where(data => data.ColumnId == columnToRemove.UniqueId).ToList())
                {
                    MappedData.Remove(data);
                }
                Columns.Remove(columnToRemove);
                OnStructureChanged();
            }
        }

        /// <summary>
        /// Returns whether a value was written. A root entry is overwritten even with an equal
        /// value and reports true. A mapped entry must also belong to rootCoulmnId, and it is
        /// written and reported only when the value differs.
        /// </summary>
        public bool SetMappedValue(string columnId, string rootCoulmnId, string value, string newValue)
        {
            bool returnValue = false;
            DataEntry rootEntry = RootData.Where(entry => entry.ColumnId == columnId && entry.UniqueId == value).FirstOrDefault();
            if (rootEntry != null)
            {
                rootEntry.MappedValue = newValue;
                returnValue = true;
            }
            else
            {
                MappingEntry mappedData =
                    MappedData.Where(
                        mappedData =>
                            mappedData.UniqueId == value && mappedData.ColumnId == columnId &&
                            mappedData.RootColumnEntryId == rootCoulmnId)
                        .FirstOrDefault();
                if (mappedData != null && mappedData.MappedValue != newValue)
                {
                    mappedData.MappedValue = newValue;
                    returnValue = true;
                }
            }
            return returnValue;
        }

        public void OnStructureChanged()
        {
            StructureChanged.Raise(this, new EventArgs());
        }

        public void OnConnectionChanged()
        {
            ConnectionChanged.Raise(this, new EventArgs());
        }

        #endregion Methods

        #region IVersionableMembers

        /// <summary>
        /// Derived from Type on every read, so changing Type changes identity. A Type outside the
        /// five listed throws.
        /// </summary>
        public Guid Id
        {
            get
            {
                switch (Type)
                {
                    case MappingIdentifierType.EntityIdentifier:
                        return EntityIdentifierId;
                    case MappingIdentifierType.PeriodYear:
                        return PeriodYearId;
                    case MappingIdentifierType.PeriodMonth:
                        return PeriodMonthId;
                    case MappingIdentifierType.UnitValue:
                        return UnitValueId;
                    case MappingIdentifierType.PeriodTime:
                        return PeriodTimeId;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public DateTime? TimeStamp
        { get; set; }

        #endregion IVersionableMembers

        #region StructuralEquatable
        /// <summary>
        /// Equality and hashing use Id only, so two tables of the same Type are equal whatever
        /// their columns and data.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is MappingTable && Equals((MappingTable)obj);
        }

        public bool Equals(MappingTable other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion

    }
}
