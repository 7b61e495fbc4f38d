/*
 * Points every tuple in a document at the target taxonomy's id, schema reference and schema name,
 * then removes invalid tuples and returns what the removing service reports. When the target
 * taxonomy is null the tuples keep their old references, but the removal still runs.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using EnsureThat;
using Tagging.Contracts;

namespace Services.TaxonomyMigration
{
	internal sealed class XbrlTuplesMigrationService : IXbrlTuplesMigrationService
	{
		private readonly ITupleRemovingService _tupleRemovingService;

		public XbrlTuplesMigrationService(ITupleRemovingService tupleRemovingService)
		{
			Ensure.That(tupleRemovingService).IsNotNull();

			_tupleRemovingService = tupleRemovingService;
		}

		public IReadOnlyCollection<IXbrlTuple> MigrateXbrlTuples(IRatDocument document, ApplicationTaxonomy targetTaxonomy)
		{
			if (targetTaxonomy != null)
			{
				foreach (IXbrlTuple tuple in document.XbrlTuples.Items)
				{
					tuple.TaxonomyId = targetTaxonomy.UniqueId;
					tuple.TaxonomySchemaReference = targetTaxonomy.SchemaReference;
					tuple.TaxonomySchemaName = targetTaxonomy.SchemaName;
				}
			}

			// This runs for a null taxonomy too, and the returned collection is whatever
			// RemoveInvalidTuples gives back.
			return _tupleRemovingService.RemoveInvalidTuples(document);
		}
	}
}
