/*
 * Copies tables from a source document into a destination document. A table is copied only when
 * the taxonomy defines its table code and the destination has no table with the same code and the
 * same set of constraints. TryMigrate runs the steps in a fixed order. It picks the candidate
 * tables and stops early if there are none. Next it clones the typed domain items those tables use
 * on the Y axis. Then it builds, tags and adds calculations to a new reference for each table.
 * Last, it marks the destination dirty and raises a completion event.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Common;
using Common.Events;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using FixedFormatTables.Contracts;
using Services.Contracts;
using Tagging.Contracts;
using ValidationMode = Tagging.Contracts.ValidationMode;

namespace Services
{
    internal sealed class TableMigrationService : ITableMigrationService
    {
        private readonly ITableReferenceGenerationService _tableReferenceGenerationService;
        private readonly ITableDefinitionProcessorFactory _tableDefinitionProcessorFactory;
        private readonly ITypedDomainItemFactory _typedDomainItemFactory;
        private readonly ITableCalculationAddingService _tableCalculationAddingService;

        public TableMigrationService(
            ITableReferenceGenerationService tableReferenceGenerationService,
            ITableDefinitionProcessorFactory tableDefinitionProcessorFactory,
            ITypedDomainItemFactory typedDomainItemFactory,
            ITableCalculationAddingService tableCalculationAddingService)
        {
            // Each dependency is checked here, so a null argument fails at construction rather
            // than during a later migration.
            Ensure.That(tableReferenceGenerationService, nameof(tableReferenceGenerationService)).IsNotNull();
            Ensure.That(tableDefinitionProcessorFactory, nameof(tableDefinitionProcessorFactory)).IsNotNull();
            Ensure.That(typedDomainItemFactory, nameof(typedDomainItemFactory)).IsNotNull();
            Ensure.That(tableCalculationAddingService, nameof(tableCalculationAddingService)).IsNotNull();

            _tableReferenceGenerationService = tableReferenceGenerationService;
            _tableDefinitionProcessorFactory = tableDefinitionProcessorFactory;
            _typedDomainItemFactory = typedDomainItemFactory;
            _tableCalculationAddingService = tableCalculationAddingService;
        }

        /// <summary>
        /// When no table qualifies, the destination is left untouched: it is not marked dirty and
        /// no event is raised.
        /// </summary>
        public void TryMigrate(IRatDocument sourceDocument, IRatDocument destinationDocument, ApplicationTaxonomy taxonomy)
        {
            IReadOnlyCollection<ITableReference> tableReferencesForMigration =
                GetTableReferencesForMigration(sourceDocument, destinationDocument, taxonomy);

            if (!tableReferencesForMigration.Any())
            {
                return;
            }

            // Typed domain items must be added first, because reference generation is handed
            // destinationDocument.TypedDomainItems and needs the cloned items to be there.
            MigrateTypedDomainItems(tableReferencesForMigration, sourceDocument, destinationDocument, taxonomy.UniqueId);
            MigrateTableDefinitions(tableReferencesForMigration, destinationDocument, taxonomy);
            FinalizeMigration(destinationDocument);
        }

        /// <summary>
        /// Example: source table X with constraints {a,b}, and destination has X with {a}: the sets
        /// differ, so X migrates; if the destination has X with {b,a}, it is skipped.
        /// </summary>
        private static IReadOnlyCollection<ITableReference> GetTableReferencesForMigration(ITablesContainer sourceDocument, ITablesContainer destinationDocument, ApplicationTaxonomy taxonomy)
        {
            var taxonomyTableCodes = taxonomy.TableDefinitions.Select(td => td.TableCode).ToHashSet();
            return sourceDocument.TableReferences.GetAllTableReferences()
                .Where(sourceTable =>
                    taxonomyTableCodes.Contains(sourceTable.TableCode)
                    && !DoesTableExistInDocument(destinationDocument, sourceTable))
                .ToReadOnly();
        }

        private static bool DoesTableExistInDocument(ITablesContainer document, ITableReference table)
        {
            // A hash set makes the comparison ignore order and duplicates; only the table code and
            // the constraint set decide identity.
            var tableConstraints = table.Constraints.ToHashSet();
            return
                document
                    .TableReferences
                    .GetAllTableReferences()
                    .Any(tdr => tdr.TableCode == table.TableCode && tableConstraints.SetEquals(tdr.Constraints));
        }

        private void MigrateTypedDomainItems(
            IEnumerable<ITableReference> tableReferencesForMigration,
            IRatDocument sourceDocument,
            IRatDocument destinationDocument,
            string taxonomyId)
        {
            IEnumerable<ITypedDomainItem> typedDomainItemsForMigration =
                GetTypedDomainItemsForMigration(tableReferencesForMigration, sourceDocument, destinationDocument);
            
            foreach (ITypedDomainItem typedDomainItem in typedDomainItemsForMigration)
            {
                // The clone keeps the source Id, so the Contains(m.Id) filter skips this item if
                // the migration runs again.
                var clonedTypedDomainItem = _typedDomainItemFactory.Clone(typedDomainItem, typedDomainItem.Id);
                // The clone is moved to the target taxonomy; the source item itself is not
                // changed.
                clonedTypedDomainItem.TaxonomyId = taxonomyId;

                destinationDocument.TypedDomainItems.Add(clonedTypedDomainItem);
            }
        }

        private static IEnumerable<ITypedDomainItem> GetTypedDomainItemsForMigration(
            IEnumerable<ITableReference> tableReferencesForMigration,
            IRatDocument sourceDocument,
            IRatDocument destinationDocument)
        {
            // An item is taken only if the destination lacks its Id and some migrating table uses
            // it on the Y axis; use on other axes is not checked.
            return sourceDocument.TypedDomainMembers
                .Where(m => !destinationDocument.TypedDomainItems.Contains(m.Id) && 
                            tableReferencesForMigration.Any(tdr => tdr.IsUsingTypedDomainMember(m, Axis.Y)))
                .ToReadOnly();
        }

        private void MigrateTableDefinitions(
            IEnumerable<ITableReference> tableReferencesForMigration,
            IRatDocument destinationDocument,
            ApplicationTaxonomy taxonomy)
        {
            foreach (ITableReference tableDefinitionReference in tableReferencesForMigration)
            {
                // A missing code cannot happen here, because candidates were already filtered by
                // taxonomy table codes. Single still throws if the taxonomy defines the same code
                // twice.
                var taxonomyTableDefinition = taxonomy.TableDefinitions
                    .Single(td => td.TableCode == tableDefinitionReference.TableCode);

                var newTableReference = _tableReferenceGenerationService
                    .TryCreateTableReferenceForTableMigration(
                        taxonomyTableDefinition,
                        tableDefinitionReference,
                        taxonomy,
                        destinationDocument.TypedDomainItems);

                // A null result skips this table completely: it gets no reference, no tagging and
                // no calculations, and the loop goes on.
                if (newTableReference == null)
                {
                    continue;
                }

                destinationDocument.TableReferences.Add(newTableReference);
                // Changes are saved right after each add, before tagging and calculations run for
                // that table.
                destinationDocument.TableReferences.SaveChanges();

                _tableDefinitionProcessorFactory.CreateTaggingProccessor(taxonomy)
                    .ProcessTable(newTableReference, taxonomyTableDefinition, ValidationMode.Other, false);

                _tableCalculationAddingService.AddCalculationsToTable(destinationDocument, newTableReference, false);
            }
        }

        private static void FinalizeMigration(IRatDocument destinationDocument)
        {
            // This runs whenever there were candidates, even if every generation returned null and
            // nothing was added.
            destinationDocument.MakeDirty();
            DomainEvents.Raise(new TableMigrationFinishedEvent());
        }
    }
}
