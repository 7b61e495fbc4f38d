/*
 * Turns each Z-axis header of a table layout definition into a TableZDimension, keeping header
 * order. A header whose single cell carries one "typed-dimension" constraint becomes a typed
 * dimension, whose members come from the typed domain items repository for the matching taxonomy
 * typed dimension. Every other header becomes an explicit dimension with one member per header
 * cell, built from that cell's constraints. Each member gets a Z-axis cell code from the cell code
 * factory, using the taxonomy's default schema.
 */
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
	internal sealed class TableZDimensionsProcessingService : ITableZDimensionsProcessingService
	{
		#region Class Members

		/// <summary> A Cell Code Factory.</summary>
		private readonly ICellCodeFactory _cellCodeFactory;

		#endregion

		#region Constructor

		public TableZDimensionsProcessingService(ICellCodeFactory cellCodeFactory)
		{
			Ensure.That(cellCodeFactory, nameof(cellCodeFactory)).IsNotNull();

			_cellCodeFactory = cellCodeFactory;
		}

		#endregion

		#region Methods

		public IReadOnlyCollection<TableZDimension> CreateZDimensionsFromHeaders(ITableLayoutDefinition tableDefinition, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			// The result has one dimension per Z header, in order, so positions line up with
			// ZAxis.
			return tableDefinition.ZAxis.Select(hd => IsTypedDimensionReference(hd) ? CreateTypedDimension(hd, taxonomy, typedDomainItemsRepository) : CreateExplicitDimension(hd, taxonomy)).ToReadOnly();
		}

		private static bool IsTypedDimensionReference(TableHeaderDefinition header)
		{
			// The count checks come first, so the [0] indexes run only once exactly one cell and
			// one constraint are confirmed.
			return header.HeaderCells.Count == 1 && header.HeaderCells[0].Constraints.Count == 1 && header.HeaderCells[0].Constraints[0].Type == @"typed-dimension";
		}

		private TableZDimension CreateExplicitDimension(TableHeaderDefinition header, ApplicationTaxonomy taxonomy)
		{
			var result = new TableZDimension
			{
				Name = header.Label, TaxonomyId = taxonomy.UniqueId
			};

			result.Members.AddRange(GetMembersFromExplicitDimensionalHeader(header, taxonomy));

			return result;
		}

		private IEnumerable<TableZDimensionMember> GetMembersFromExplicitDimensionalHeader(TableHeaderDefinition header, ApplicationTaxonomy taxonomy)
		{
			return header.HeaderCells.Select(cell => CreateZDimensionMember(cell, taxonomy));
		}

		private TableZDimensionMember CreateZDimensionMember(TableHeaderCellDefinition cell, ApplicationTaxonomy taxonomy)
		{
			var name = string.Join(" ", cell.Labels);
			// A cell without its own cell code falls back to its joined labels as the code base;
			// for example, labels "Total" and "EUR" with no code give the base "Total EUR".
			var cellCodeBase = string.IsNullOrEmpty(cell.CellCode) ? name : cell.CellCode;

			return new TableZDimensionMember
			{
				Name = name, Constraints = new List<TableAxisConstraint>(cell.Constraints.Clone()), CellCode = _cellCodeFactory.GetCellCode(Axis.Z, cellCodeBase, taxonomy.DefaultCellCodeSchema)
			};
		}

		private TableZDimension CreateTypedDimension(TableHeaderDefinition header, ApplicationTaxonomy taxonomy, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			var taxonomyDimension = GetHeaderDimensionFromTaxonomy(header, taxonomy);

			var result = new TableZDimension
			{
				Name = header.Label, TaxonomyId = taxonomy.UniqueId, TechnicalName = taxonomyDimension?.Name, IsTypedDimension = true
			};

			// An unmatched typed header still yields a dimension flagged as typed, with a null
			// technical name and no members. Default selection then drops it, and it empties the
			// cartesian product of all combinations.
			if (taxonomyDimension == null)
			{
				return result;
			}

			var members = GetTypedDimensionMembers(taxonomy.UniqueId, taxonomyDimension, typedDomainItemsRepository);
			
			result.Members.AddRange(members.Select(m => CreateTypedZDimensionMember(m, taxonomyDimension, taxonomy)));

			return result;
		}

		private TableZDimensionMember CreateTypedZDimensionMember(ITypedDomainItem member, DefinitionNode taxonomyDimension, ApplicationTaxonomy taxonomy)
		{
			var result = new TableZDimensionMember();
			result.Name = member.DisplayName;
			// The single constraint pairs the taxonomy dimension name with the item's Id as text.
			// The member's name and cell code base both come from the display name.
			result.Constraints = new[] { CreateTypeDimesionConstraint(taxonomyDimension, member) }.ToList();
			result.CellCode = _cellCodeFactory.GetCellCode(Axis.Z, member.DisplayName, taxonomy.DefaultCellCodeSchema);

			return result;
		}

		private static TableAxisConstraint CreateTypeDimesionConstraint(DefinitionNode taxonomyDimension, ITypedDomainItem member)
		{
			return new TableAxisConstraint(taxonomyDimension.Name, member.Id.ToString(), Axis.Z, false);
		}

		private static TypedDimensionNode GetHeaderDimensionFromTaxonomy(TableHeaderDefinition header, ApplicationTaxonomy taxonomy)
		{
			// The constraint's value holds the typed dimension's name. When no taxonomy dimension
			// matches, null is returned and callers build a dimension without members.
			var dimensionMemberId = header.HeaderCells[0].Constraints[0].Value;

			return taxonomy.TypedDimensions.FirstOrDefault(dim => dim.Name == dimensionMemberId);
		}

		private static IEnumerable<ITypedDomainItem> GetTypedDimensionMembers(string taxonomyId, TypedDimensionNode dimension, ITypedDomainItemsRepository typedDomainItemsRepository)
		{
			// Items are looked up by taxonomy id, the dimension name and the name of the
			// dimension's first domain.
			return typedDomainItemsRepository.GetItemsByDimesionAndElementName(taxonomyId, dimension.Name, dimension.Domains[0].Name);
		}
		#endregion
	}
}
