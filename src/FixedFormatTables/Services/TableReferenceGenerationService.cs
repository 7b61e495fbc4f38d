/*
 * Builds table references for a table layout definition through the reference factory, choosing
 * between a plain XY table and a Z-dimensional table by whether the definition is
 * multi-dimensional. For Z tables it asks the Z-dimensions processing service to turn the
 * definition's Z-axis headers into dimensions with members, then picks members from them: the
 * first member of each dimension for a default reference, the members that match a source
 * reference's constraints for migration, or every cross combination for the full set. The chosen
 * members are wrapped in a TableZDimensionsCombination tagged with the table code, and the factory
 * turns that into the reference. No state is kept between calls beyond the two injected services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using FixedFormatTables.Contracts;
using TaxonomyData;

namespace FixedFormatTables.Services
{
	internal sealed class TableReferenceGenerationService : ITableReferenceGenerationService
	{
		#region Class Members

		/// <summary> A TableReferenceFactory.  </summary>
		private readonly ITableReferenceFactory _tableReferenceFactory;

		/// <summary> A TableZDimensionsProcessingService.  </summary>
		private readonly ITableZDimensionsProcessingService _tableZDimensionsProcessingService;

		#endregion

		#region Constructor

		/// <summary> Initializes a new instance of the TableReferenceGenerationService class. </summary>
		/// <param name="tableReferenceFactory">               The TableReferenceFactory. </param>
		/// <param name="tableZDimensionsProcessingService">   The TableZDimensionsProcessingService. </param>
		public TableReferenceGenerationService(ITableReferenceFactory tableReferenceFactory, ITableZDimensionsProcessingService tableZDimensionsProcessingService)
		{
			Ensure.That(tableReferenceFactory, nameof(tableReferenceFactory)).IsNotNull();
			Ensure.That(tableZDimensionsProcessingService, nameof(tableZDimensionsProcessingService)).IsNotNull();

			_tableReferenceFactory = tableReferenceFactory;
			_tableZDimensionsProcessingService = tableZDimensionsProcessingService;
		}

		#endregion Constructor

		#region ITableReferenceGenerationService Members

		/// <summary>
		/// XY tables are rebuilt directly, while Z tables try to reuse the Z members selected by
		/// the source reference; null is returned when any Z dimension has no member matching the
		/// source reference's constraints.
		/// </summary>
		public ITableReference TryCreateTableReferenceForTableMigration(ITableLayoutDefinition tableDefinition, ITableReference sourceDefinitionReference, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository destinationTypedDomainItemsRepository)
		{
			Ensure.That(tableDefinition, nameof(tableDefinition)).IsNotNull();
			Ensure.That(sourceDefinitionReference, nameof(sourceDefinitionReference)).IsNotNull();
			Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
			Ensure.That(destinationTypedDomainItemsRepository, nameof(destinationTypedDomainItemsRepository)).IsNotNull();

			if (IsXYDimensionalTable(tableDefinition))
			{
				return CreateXYDimensionalTable(tableDefinition, taxonomy);
			}

			return TryCreateTableWithZDimensionalConstraints(tableDefinition, sourceDefinitionReference, taxonomy, destinationTypedDomainItemsRepository);
		}

		/// <summary>
		/// Unlike the migration path, the Z case here does not return null from this service: each
		/// dimension contributes its first member, and dimensions without members are dropped.
		/// </summary>
		public ITableReference CreateTableReference(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			Ensure.That(tableDefinition, nameof(tableDefinition)).IsNotNull();
			Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
			Ensure.That(typedDomainItemsRepository, nameof(typedDomainItemsRepository)).IsNotNull();

			if (IsXYDimensionalTable(tableDefinition))
			{
				return CreateXYDimensionalTable(tableDefinition, taxonomy);
			}

			return CreateTableWithDefaultZDimensionalConstraints(tableDefinition, taxonomy, typedDomainItemsRepository);
		}

		public ITableReference CreateZDimensionalTableReference(ITableLayoutDefinition tableDefinition, TableZDimensionsCombination dimensionsCombination, ApplicationTaxonomy taxonomy)
		{
			Ensure.That(tableDefinition, nameof(tableDefinition)).IsNotNull();
			Ensure.That(dimensionsCombination, nameof(dimensionsCombination)).IsNotNull();
			Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

			return _tableReferenceFactory.CreateZDimensionalTable(tableDefinition, dimensionsCombination,
																		taxonomy);
		}

		/// <summary>
		/// Gives one reference per element of the cartesian product of the Z dimensions' members;
		/// for example, dimensions with 2 and 3 members give 6 references. The combinations are
		/// computed once here, but the projection is lazy, so the factory is called again on each
		/// enumeration of the result.
		/// </summary>
		public IEnumerable<ITableReference> CreateTableReferencesForAllZDimensionCombinations(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			Ensure.That(tableDefinition, nameof(tableDefinition)).IsNotNull();
			Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
			Ensure.That(typedDomainItemsRepository, nameof(typedDomainItemsRepository)).IsNotNull();

			var dimensionsCombinations = GetAllZDimensionCombinations(tableDefinition, taxonomy, typedDomainItemsRepository);

			return dimensionsCombinations.Select(combination => CreateZDimensionalTableReference(tableDefinition, combination, taxonomy));
		}

		/// <summary>
		/// A table counts as static when it is not multi-dimensional or, for Z tables, when it is
		/// not a typed sheet and every Z header has exactly one cell.
		/// </summary>
		public bool IsStaticTable(ITableLayoutDefinition tableDefinition)
		{
			return IsXYDimensionalTable(tableDefinition) || IsStaticZDimensionalTable(tableDefinition);
		}

		#endregion

		#region Methods

		/// <summary>
		/// XY here means any definition whose IsMultiDimensional flag is false.
		/// </summary>
		private static bool IsXYDimensionalTable(ITableLayoutDefinition tableDefinition)
		{
			return !tableDefinition.IsMultiDimensional;
		}

		private ITableReference CreateXYDimensionalTable(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy)
		{
			return _tableReferenceFactory.CreateXYTable(tableDefinition, taxonomy);
		}

		/// <summary>
		/// A header with a single cell offers its Z dimension only one possible member.
		/// </summary>
		private static bool IsStaticHeaderDefinition(TableHeaderDefinition headerDefinition)
		{
			return headerDefinition.HeaderCells.Count == 1;
		}

		private ITableReference TryCreateTableWithZDimensionalConstraints(ITableLayoutDefinition tableDefenition, ITableReference sourceDefinitionReference, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository destinationTypedDomainItemsRepository)
		{
			var tableZDimensionsCombination = TryCreateTableZDimensionsCombination(tableDefenition,
				sourceDefinitionReference, taxonomy, destinationTypedDomainItemsRepository);
			
			if (tableZDimensionsCombination == null)
			{
				return null;
			}

			return _tableReferenceFactory.CreateZDimensionalTable(tableDefenition, tableZDimensionsCombination,
																				taxonomy);
		}

		/// <summary>
		/// Dimensions are built with the destination repository, so typed members come from the
		/// destination side, while the matching uses the source reference's constraints.
		/// </summary>
		private TableZDimensionsCombination TryCreateTableZDimensionsCombination(ITableLayoutDefinition tableDefenition, ITableReference sourceDefinitionReference, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository destinationTypedDomainItemsRepository)
		{
			var definitionDimensions = _tableZDimensionsProcessingService.CreateZDimensionsFromHeaders(tableDefenition, taxonomy, destinationTypedDomainItemsRepository);
			var sourceDefinitionMembers = GetSourceDefinitionSelectedMembers(definitionDimensions,
				sourceDefinitionReference.Constraints);

			// This is the same as checking for any null: one unmatched dimension makes the whole
			// combination unresolvable.
			if(!sourceDefinitionMembers.All(m => m != null))
			{
				return null;
			}

			return new TableZDimensionsCombination(sourceDefinitionMembers, tableDefenition.TableCode);
		}

		/// <summary>
		/// For each dimension, members are tried from the most constraints to the fewest, and the
		/// first one whose constraints all appear among the table constraints wins. For example,
		/// with members {A} and {A,B}, table constraints {A,B,C} pick {A,B}, and {A,C} pick {A}. A
		/// member with no constraints matches anything, and a dimension with no match yields null.
		/// </summary>
		private static IReadOnlyCollection<TableZDimensionMember> GetSourceDefinitionSelectedMembers(IEnumerable<TableZDimension> dimensions, IEnumerable<TableAxisConstraint> tableConstraints)
		{
			return dimensions.Select(dim =>
				dim.Members.OrderByDescending(m => m.Constraints.Count).FirstOrDefault(m => m.Constraints.All(tableConstraints.Contains))
			).ToReadOnly();
		}

		private ITableReference CreateTableWithDefaultZDimensionalConstraints(ITableLayoutDefinition tableDefenition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			var combination = CreateDefaultZDimensionConstraints(tableDefenition, taxonomy, typedDomainItemsRepository);
			return _tableReferenceFactory.CreateZDimensionalTable(tableDefenition, combination, taxonomy);			
		}

		private TableZDimensionsCombination CreateDefaultZDimensionConstraints(ITableLayoutDefinition tableDefenition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			var definitionDimensions = _tableZDimensionsProcessingService.CreateZDimensionsFromHeaders(tableDefenition, taxonomy, typedDomainItemsRepository);
			var selectedMembers = GetDefaultMembers(definitionDimensions);

			return new TableZDimensionsCombination(selectedMembers, tableDefenition.TableCode);
		}

		/// <summary>
		/// Takes each dimension's first member; a dimension with no members is skipped, so the
		/// combination may hold fewer members than the Z axis has headers.
		/// </summary>
		private static IReadOnlyCollection<TableZDimensionMember> GetDefaultMembers(IEnumerable<TableZDimension> dimensions)
		{
			return dimensions.Select(dim => dim.Members.FirstOrDefault()).Where(m => m != null).ToReadOnly();
		}

		private IEnumerable<TableZDimensionsCombination> GetAllZDimensionCombinations(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			// The list lets the first dimension be indexed and the rest be skipped without calling
			// the processing service again.
			var dimensions = _tableZDimensionsProcessingService.CreateZDimensionsFromHeaders(tableDefinition, taxonomy, typedDomainItemsRepository).ToList();

			// With no Z headers there are no combinations at all, so no references are produced,
			// rather than one empty combination.
			if (!dimensions.Any())
			{
				return new List<TableZDimensionsCombination>();
			}

			// The seed is one single-member list for each member of the first dimension.
			var membersCombinations = dimensions[0].Members.Select(m => new List<TableZDimensionMember> { m });

			// Each further dimension multiplies the number of combinations by its member count, so
			// a dimension with zero members empties the result.
			foreach (var dimension in dimensions.Skip(1))
			{
				membersCombinations = AddSet(membersCombinations, dimension.Members);
			}

			return membersCombinations.Select(combination =>
									new TableZDimensionsCombination(combination, tableDefinition.TableCode)).ToList();
		}

		/// <summary>
		/// For each existing combination and each new member, the combination is copied and the
		/// member appended, so combinations never share list instances; for example, [[a],[b]] with
		/// {x,y} gives [[a,x],[a,y],[b,x],[b,y]].
		/// </summary>
		private static IEnumerable<List<TableZDimensionMember>> AddSet(
			IEnumerable<List<TableZDimensionMember>> membersCombinations, List<TableZDimensionMember> newSet)
		{
			return membersCombinations.SelectMany(combination => newSet,
												(combination, member) => new List<TableZDimensionMember>(combination) { member });
		}

		/// <summary>
		/// Typed sheets are never static, even when every Z header has a single cell.
		/// </summary>
		public bool IsStaticZDimensionalTable(ITableLayoutDefinition tableDefinition)
		{
			return !tableDefinition.IsTypedSheet && tableDefinition.ZAxis.All(IsStaticHeaderDefinition);
		}

		#endregion
	}
}
