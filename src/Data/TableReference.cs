/*
 * A view model for one table instance: its identity (ReferenceId, a new GUID string by default),
 * names, taxonomy and definition ids, axis constraints and cell codes. Typed-member checks use
 * only the TableAxisConstraint entries from the wider constraint list. Renaming a typed domain
 * member rewrites the matching Z-axis cell code and rebuilds ShortName and Name from the Z codes.
 * Of the properties, only Name raises change notification, through SetValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Interfaces;
using Common.Extensions;
using Common.ViewModelInfrastructure;

namespace Data
{
    public sealed class TableReference : ViewModel, ITableReference, ICloneable
    {
        /// <summary>
        /// Set once by the static constructor to the length of a GUID's default string form, which
        /// is 36 characters; it serves as a cheap filter before the string comparison.
        /// </summary>
        private static readonly int IdLength;
        private string _name;
        private List<TableAxisConstraintBase> _constraints;
        private List<CellCode> _cellCodes;

        public TableReference()
        {
            ReferenceId = Guid.NewGuid().ToString();
            _constraints = new List<TableAxisConstraintBase>();
            _cellCodes = new List<CellCode>();
        }

        public string ReferenceId { get; set; }

        /// <summary>
        /// Needed to establish taxonomy context. We can find the taxonomy via the DefinitionId when connected, but not when disconnected.
        /// </summary>
        public string TaxonomyId { get; set; }

        public string DefinitionId { get; set; }

        public string Name
        {
            get => _name;
            set => SetValue(ref _name, value);
        }

        public string ShortName { get; set; }

        public string TableCode { get; set; }

        /// <summary>
        /// OfType skips entries of other constraint subtypes as well as null entries.
        /// </summary>
        public IEnumerable<TableAxisConstraint> Constraints => _constraints.OfType<TableAxisConstraint>(); 

        public IEnumerable<TableAxisConstraintBase> AllConstraints
        {
            get => _constraints;
            // The setter copies into a new list, so later changes to the source sequence do not
            // show up here.
            set => _constraints = value?.ToList();
        }

        public string SheetCode => CellCodeStringHelper.GetSheetCodeString(CellCodes);

        public bool IsMultiDimensional { get; set; }

        public bool IsTypedDimensionDriven { get; set; }
        
        public bool IsTypedSheet { get; set; }

        public IReadOnlyList<CellCode> CellCodes
        {
            get => _cellCodes;
        }

        public string ConnectionId { get; set; }

        public TableReference WithCellCodes(IEnumerable<CellCode> cellCodes)
        {
            // Replaces the list with a copy and returns this so calls can be chained, as Clone
            // does.
            _cellCodes = cellCodes?.ToList();
            return this;
        }

        public void AddCellCode(CellCode code)
        {
            _cellCodes.Add(code);
        }

        public void AddConstraint(TableAxisConstraintBase constraint)
        {
            _constraints.Add(constraint);
        }

        public bool IsUsingTypedDomainMember(ITypedDomainItem member, Axis axis)
        {
            // Only constraints on the requested axis whose value has GUID string length are
            // compared, ordinally, with the string form of member.Id; a value such as "abc" is
            // skipped by the length check.
            foreach (TableAxisConstraint tac in Constraints)
            {
                if (tac.Axis != axis)
                {
                    continue;
                }

                if (tac.Value.Length != IdLength)
                {
                    continue;
                }

                if (string.Equals(tac.Value, member.Id.ToString(), StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        public void UpdateTypedDomainMember(ITypedDomainItem member, string oldDisplayName)
        {
            // Only the first Z code equal to the old display name is renamed, and the names are
            // rebuilt even when none matched.
            CellCode zAxisCode = GetZAxisCellCodes().FirstOrDefault(code => code.Code == oldDisplayName);
            if (zAxisCode != null)
            {
                zAxisCode.Code = member.DisplayName;
            }

            UpdateTableNames();
        }

        public object Clone()
        {
            // ReferenceId is copied, so the clone keeps the original's identity in place of the
            // GUID made by the constructor; ConnectionId is not copied. Cell codes go through
            // WithCellCodes because CellCodes has no setter.
            return new TableReference
                {
                    AllConstraints = AllConstraints.Clone(),
                    IsMultiDimensional = IsMultiDimensional,
                    IsTypedDimensionDriven = IsTypedDimensionDriven,
                    IsTypedSheet = IsTypedSheet,
                    Name = Name,
                    ShortName = ShortName,
                    DefinitionId = DefinitionId,
                    TaxonomyId = TaxonomyId,
                    ReferenceId = ReferenceId,
                    TableCode = TableCode,
                }
            .WithCellCodes(CellCodes.Clone());
        }

        private IEnumerable<CellCode> GetZAxisCellCodes()
        {
            return CellCodes.Where(code => code.Axis == Axis.Z);
        }

        private void UpdateTableNames()
        {
            ShortName = CellCodeStringHelper.GetConsolidatedZCodeDisplayString(GetZAxisCellCodeStrings());
            // Example: TableCode "T1" with ShortName "X" gives "T1 (X)", and Name goes through
            // SetValue, so bindings are notified.
            Name = $"{TableCode} ({ShortName})";
        }

        private IEnumerable<string> GetZAxisCellCodeStrings()
        {
            return GetZAxisCellCodes().Select(c => c.Code);
        }

        static TableReference()
        {
            IdLength = Guid.Empty.ToString().Length;
        }
    }
}
