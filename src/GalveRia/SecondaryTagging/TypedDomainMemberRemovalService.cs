/*
 * Gathers the typed domain member ids that tables of the current editor refer to and hands them,
 * without repeats, to the custom secondary tags view model's RemoveUnusedTypedDomainItems. Tables
 * come from whatever editor the factory returns at call time. Member ids are searched for in
 * Y-axis constraints, falling back to cell constraints, and in the table reference's constraints
 * whose type names a Z-axis typed domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Interfaces;
using GalveRia.CustomSecondaryTags;
using GalveRia.DpmServices;

namespace GalveRia.SecondaryTagging
{
    public sealed class TypedDomainMemberRemovalService : ITypedDomainMemberRemovalService
    {
        private readonly CustomSecondaryTagsViewModel _customSecondaryTagsViewModel;
        private readonly Func<TablesDocumentEditorViewModel> _tableDocumentEditorFactory;

        public TypedDomainMemberRemovalService(
            CustomSecondaryTagsViewModel customSecondaryTagsViewModel,
            Func<TablesDocumentEditorViewModel> tableDocumentEditorFactory)
        {
            _customSecondaryTagsViewModel = customSecondaryTagsViewModel;
            _tableDocumentEditorFactory = tableDocumentEditorFactory;
        }

        public void DeleteAllUnusedTypedDomainMembers(IEnumerable<string> tablesIdsToExcludeChecking)
        {
            var tables = _tableDocumentEditorFactory().Tables;

            // This takes typed tables outside the exclusion list, and the next query adds excluded
            // tables whose reference is a typed sheet; the two filters are disjoint, so no table
            // is searched twice.
            var typedTables = tables.Where(tab => (tab.Definition.IsTypedRows || tab.Definition.IsTypedSheet) &&
                                                  !tablesIdsToExcludeChecking.Contains(
                                                      tab.Reference.ReferenceId)).ToList();
            var typedSheets = tables
                .Where(tab => tab.Reference.IsTypedSheet && tablesIdsToExcludeChecking.Contains(tab.Reference.ReferenceId))
                .ToList();

            typedTables.AddRange(typedSheets);

            var typedMembersToDelete = typedTables
                .SelectMany(GetTypedDomainItemsToExcludeDelete)
                .Distinct()
                .ToList();

            _customSecondaryTagsViewModel.RemoveUnusedTypedDomainItems(typedMembersToDelete);
        }

        private IEnumerable<Guid> GetTypedDomainItemsToExcludeDelete(ITableEditor table)
        {
            var axisConstraints = table.Definition.YAxis.SelectMany(ax => ax.HeaderCells)
                .SelectMany(cell => cell.Constraints).ToList();
            // A typed-dimension constraint's value names a typed domain, and other constraints
            // whose type equals that name carry the member ids, e.g. constraints of type "D1"
            // after a typed-dimension "D1".
            var typedDomainsY = axisConstraints
                .Where(con => con.Type == "typed-dimension")
                .Select(con => con.Value)
                .ToList();

            var typedDomainConstraintsZ = new HashSet<string>(
                table.Definition.ZAxis.SelectMany(ax => ax.HeaderCells)
                .SelectMany(cell => cell.Constraints)
                .Where(con => con.Type == "typed-dimension")
                .Select(con => con.Value)
                .ToList());

            // For the Z axis only the table reference's own constraints give member values,
            // matched against the typed domain names found in the Z headers.
            var typedDomainsZ = table.Reference.Constraints.Where(cons => typedDomainConstraintsZ.Contains(cons.Type)).Select(cons => cons.Value).ToList();

            var typedDomainsAxisMembersToExclude = new List<string>();
            
            foreach (var typedDomain in typedDomainsY)
            {   
                var typedDomainAxisMembers = axisConstraints
                    .Where(cons => cons.Type == typedDomain)
                    .Select(cons => cons.Value)
                    .ToList();

                // When the headers hold no members of a domain, the Y constraints of the table's
                // cells are searched instead.
                typedDomainsAxisMembersToExclude.AddRange(
                    typedDomainAxisMembers.Any()
                    ? typedDomainAxisMembers
                    : FindDimensionsInTableCells(table, typedDomain));
            }

            var typedMembersToDelete = new List<Guid>();
            // Every collected value is parsed as a GUID; text that is not a GUID makes the Guid
            // constructor throw FormatException.
            typedMembersToDelete.AddRange(typedDomainsZ.Select(id => new Guid(id)));
            typedMembersToDelete.AddRange(typedDomainsAxisMembersToExclude.Select(id => new Guid(id)));

            return typedMembersToDelete.Distinct().ToList();
        }

        private static IEnumerable<string> FindDimensionsInTableCells(ITableEditor table, string typedDomain)
        {
            return table.Cells
                .SelectMany(cell => cell.CellData.YConstraints)
                .Distinct()
                .Where(cons => cons.Type == typedDomain)
                .Select(cons => cons.Value)
                .ToList();
        }
    }
}
