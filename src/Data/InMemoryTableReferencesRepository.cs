/*
 * Keeps table references in the base class's ItemCollection, with a dictionary index on
 * ReferenceId that the constructor registers. Add, AddRange and Remove only pass items to the base
 * class's ScheduleAdd and ScheduleRemove, and SaveChanges forwards to the base. Reads go straight
 * to ItemCollection. Lookups by id use the index, while FindByTableCode, IsEmpty and
 * GetAllTableCodes scan every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    internal sealed class InMemoryTableReferencesRepository : DocumentDataRepositoryBase<ITableReference>,
            ITableReferencesRepository
    {
        /// <summary>
        /// The field is static, so every instance registers its index under the same key, and the
        /// value is new on each process start.
        /// </summary>
        private static readonly Guid TableReferenceByIdIndexId = Guid.NewGuid();

        public InMemoryTableReferencesRepository()
        {
            ItemCollection.CreateIndex(TableReferenceByIdIndexId, t => t.ReferenceId, ObjectIndexType.Dictionary);
        }

        public void Add(ITableReference tableReference)
        {
            Ensure.That(tableReference, nameof(tableReference)).IsNotNull();

            ScheduleAdd(tableReference);
        }

        public void AddRange(IEnumerable<ITableReference> tableReferences)
        {
            Ensure.That(tableReferences, nameof(tableReferences)).IsNotNull();

            ScheduleAdd(tableReferences);
        }

        public void Remove(ITableReference tableReference)
        {
            Ensure.That(tableReference, nameof(tableReference)).IsNotNull();

            ScheduleRemove(tableReference);
        }

        public void SaveChanges()
        {
            base.SaveChanges();
        }

        public bool IsEmpty()
        {
            return !GetAllTableReferences().Any();
        }

        public bool Contains(string tableReferenceId)
        {
            return TryFindById(tableReferenceId) != null;
        }

        public ITableReference FindById(string tableReferenceId)
        {
            // The exception message is the parameter name, not the missing id.
            return TryFindById(tableReferenceId) ?? throw new KeyNotFoundException(nameof(tableReferenceId));
        }

        public ITableReference TryFindById(string tableReferenceId)
        {
            // Blank ids throw here, so Contains and FindById also reject them instead of returning
            // false or throwing KeyNotFoundException.
            Ensure.That(tableReferenceId, nameof(tableReferenceId)).IsNotNullOrWhiteSpace();

            return ItemCollection.GetItem(TableReferenceByIdIndexId, tableReferenceId);
        }

        public IReadOnlyCollection<ITableReference> FindByTableCode(string tableCode)
        {
            Ensure.That(tableCode, nameof(tableCode)).IsNotNullOrWhiteSpace();

            // This is a prefix match using the default culture-sensitive StartsWith, so "T01"
            // returns the codes "T01", "T01.02" and "T010".
            return GetAllTableReferences()
                .Where(reference => reference.TableCode.StartsWith(tableCode))
                .ToReadOnly();
        }

        public IReadOnlyCollection<string> GetAllTableCodes()
        {
            // Distinct drops repeats, so ten references that share two codes give two entries.
            return GetAllTableReferences().Select(tableReference => tableReference.TableCode).Distinct().ToReadOnly();
        }

        public IReadOnlyCollection<ITableReference> GetAllTableReferences()
        {
            return ItemCollection.GetItems();
        }
    }
}
