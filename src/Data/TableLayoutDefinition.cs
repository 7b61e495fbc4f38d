namespace Data
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using Common.Extensions;
	using Data.Interfaces;
	using MoreLinq;
	using TaxonomyData;

	public class TableLayoutDefinition : ITableLayoutDefinition, ICloneable, IFileNameAware
	{
		public List<NamespaceReference> Namespaces { get; private set; } = new List<NamespaceReference>();

		public string DefinitionId { get; set; }

		public string TableName { get; set; }

		public IList<TableHeaderDefinition> XAxis { get; private set; } = new List<TableHeaderDefinition>();

		public IList<TableHeaderDefinition> YAxis { get; private set; } = new List<TableHeaderDefinition>();

		public IList<TableHeaderDefinition> ZAxis { get; private set; } = new List<TableHeaderDefinition>();

		public IReadOnlyCollection<int> BlockedColumnIndices { get; set; } = new List<int>();

		public IList<TableCellDefinition> Cells { get; private set; } = new List<TableCellDefinition>();

		public IList<ITableCellData> CellData { get; private set; } = new List<ITableCellData>();

		public IReadOnlyCollection<ITableCellData> DataCells
		{
			get
			{
				if (this.CellData == null)
				{
					return null;
				}

				// Only data-point cells, ordered by sheet (Z) first, then X, then Y; returns a new
				// list on each call, and null when CellData is null.
				return this.CellData
					.Where(cell => cell.IsDataPoint)
					.OrderBy(cell => cell.Z)
					.ThenBy(cell => cell.X)
					.ThenBy(cell => cell.Y)
					.ToList();
			}
		}

		public string HypercubeRole { get; set; }

		public string TableCode { get; set; }

		public bool ShouldBeCreatedAsVariableRow { get; set; }

		public string LayoutValidationReport { get; set; }

		public int RowOffset
		{
			get { return this.XAxis?.Count ?? 0; }
		}

		public int ColumnOffset
		{
			get { return this.YAxis?.Count ?? 0; }
		}

		public int Rows
		{
			get
			{
				if (this.XAxis == null || this.YAxis == null)
				{
					return 0;
				}

				// Each X header definition adds one header row above the body.
				int numberOfXHeaderRows = this
					.XAxis
					.Count;

				int numberOfYHeaderRows = this
					.YAxis
					.Select((yAxis) =>
					{
						// The first Y header counts as many rows as its highest EndIndex plus one
						// (EndIndex 4 gives 5 rows); later Y headers count their header cells.
						// IndexOf finds the first equal entry, so a repeated header is treated as
						// the first one.
						if (this.YAxis.IndexOf(yAxis) == 0)
						{
							return yAxis.HeaderCells.Max(item => item.EndIndex + 1);
						}

						return yAxis.HeaderCells.Count;
					})
					.Concat(new[] { -1 })
					.Max();

				return numberOfXHeaderRows + numberOfYHeaderRows;
			}
		}

		/// <summary>
		/// Here needs to be used also offset because without that there is wrong calculation
		/// </summary>
		public int RowChecksum { get => Rows - this.RowOffset; }

		public int Columns
		{
			get
			{
				if (this.XAxis == null || this.YAxis == null)
				{
					return 0;
				}

				int maxEndIndexInXHeaderRows = this
					.XAxis
					.Select(xAxis => xAxis.HeaderCells.Max(item => item.EndIndex))
					.Concat(new[] { -1 })
					.Max();

				// Y headers take the leftmost columns; with 2 Y headers and a highest X EndIndex
				// of 9, Columns is 2 + 9 + 1 = 12.
				return this.YAxis.Count + maxEndIndexInXHeaderRows + 1;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the table describes a multi dimensional (cubed) set of facts.
		/// </summary>
		/// <remarks>
		/// Multi dimensional (cubed) fact sets can be defined by providing additional heading definitions using constraint-sets and constraints.
		/// These Z axis headers are used to project the data cells defined in the 'primary' table onto the multi dimensional cube.
		/// </remarks>
		public bool IsMultiDimensional
		{
			get
			{
				// A Z axis counts only when at least one of its header cells has a constraint.
				if (this.ZAxis.Count > 0)
				{
					List<TableHeaderCellDefinition> headerCells = this
						.ZAxis
						.SelectMany(hcd => hcd.HeaderCells)
						.ToList();

					return headerCells.Any(hc => hc.Constraints.Any());
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the table contains at least one typed dimensional member.
		/// </summary>
		/// <remarks>
		/// Typed dimensions are identified by the constraint 'typed-dimension' and are a special case.
		/// They can often appear alongside un-typed dimension members in a table definition file if a value
		/// for the dimension could come from a defined set of X members or any of another arbitrary set of
		/// member values.
		///
		/// For instance: a curreny dimension could contain all possible currency enumeration values.
		/// </remarks>
		public bool IsTypedDimensional
		{
			get
			{
				// The variable-row flag wins and is checked before the cache, so the cached value
				// is not consulted while it is set.
				if (this.ShouldBeCreatedAsVariableRow)
				{
					return true;
				}

				// Cached after the first read; later changes to the axes or constraints are not
				// seen again.
				if (this._isTypedDimensional.HasValue)
				{
					return this._isTypedDimensional.Value;
				}

				// Union removes duplicate header definitions across the axes; what matters is
				// whether any constraint has type "typed-dimension".
				List<string> constraintTypes = (from header in this.XAxis.Union(this.YAxis).Union(this.ZAxis).ToList()
												from headerCell in header.HeaderCells
												from constraint in headerCell.Constraints
												select constraint.Type)
					.Distinct()
					.ToList();

				this._isTypedDimensional = constraintTypes.Contains("typed-dimension");

				return this._isTypedDimensional.Value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the table defines a 'typed-sheet' (Z axis only) dimensional member.
		/// </summary>
		public bool IsTypedSheet
		{
			get
			{
				if (this._isTypedSheet.HasValue)
				{
					return this._isTypedSheet.Value;
				}

				// Like IsTypedDimensional, but only the Z axis counts and the variable-row flag
				// has no effect.
				List<string> constraintTypes = (from header in this.ZAxis.ToList()
												from headerCell in header.HeaderCells
												from constraint in headerCell.Constraints
												select constraint.Type)
					.Distinct()
					.ToList();

				this._isTypedSheet = constraintTypes.Contains("typed-dimension");

				return this._isTypedSheet.Value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the table defines a typed dimensional member on the Y axis (rows).
		/// </summary>
		public bool IsTypedRows
		{
			get
			{
				if (this.ShouldBeCreatedAsVariableRow)
				{
					return true;
				}

				if (this._isTypedRows.HasValue)
				{
					return this._isTypedRows.Value;
				}

				// Only the Y axis decides this; the result is cached like the other typed flags.
				IEnumerable<string> typedDimensions = YAxis
					.SelectMany(hd => hd.HeaderCells)
					.SelectMany(hc => hc.Constraints)
					.Select(c => c.Type)
					.Distinct();

				this._isTypedRows = typedDimensions.Contains("typed-dimension");

				return this._isTypedRows.Value;
			}
		}

		/// <summary>Gets or sets FileName.</summary>
		public string FileName { get; set; }

		public object Clone()
		{
			// The cached typed flags are not copied, so the clone works them out again; FileName
			// and LayoutValidationReport are not carried over.
			return new TableLayoutDefinition
			{
				CellData = this.CellData.Clone().ToList(),
				Cells = this.Cells.Clone().ToList(),
				Namespaces = this.Namespaces.Clone().ToList(),
				TableName = this.TableName,
				DefinitionId = this.DefinitionId,
				XAxis = this.XAxis.Clone().ToList(),
				YAxis = this.YAxis.Clone().ToList(),
				ZAxis = this.ZAxis.Clone().ToList(),
				BlockedColumnIndices = this.BlockedColumnIndices.ToList(),
				HypercubeRole = this.HypercubeRole,
				TableCode = this.TableCode,
				ShouldBeCreatedAsVariableRow = this.ShouldBeCreatedAsVariableRow
			};
		}

		/// <summary>
		/// Groups constraint values by constraint type for one axis; typed dimensions are left out.
		/// </summary>
		public IReadOnlyDictionary<string, IReadOnlyCollection<string>> GetExplicitDimensionConstraintValuesByType(Axis axis)
		{
			List<TableHeaderCellDefinition> headerCells = new List<TableHeaderCellDefinition>();

			switch (axis)
			{
				case Axis.Y:
					foreach (TableHeaderDefinition headerDefinition in this.YAxis)
					{
						headerCells.AddRange(headerDefinition.HeaderCells);
					}

					break;
				case Axis.X:
					foreach (TableHeaderDefinition headerDefinition in this.XAxis)
					{
						headerCells.AddRange(headerDefinition.HeaderCells);
					}

					break;
				case Axis.Z:
					foreach (TableHeaderDefinition headerDefinition in this.ZAxis)
					{
						headerCells.AddRange(headerDefinition.HeaderCells);
					}

					break;
				default:
					// Thrown for any Axis value other than X, Y or Z.
					throw new InvalidEnumArgumentException("Unknown dimension.");
			}

			var constraints = new List<TableAxisConstraint>();
			foreach (var headerCell in headerCells)
			{
				constraints.AddRange(headerCell.Constraints);
			}

			// ... sort out the 'typed-dimensions'
			var typedDims = constraints
				.Where(constr => constr.Type == "typed-dimension")
				.Select(td => td.Value)
				.ToList();

			// ... and the relevant constraints definitions
			var constraintsByType = constraints
				.Where(constr => constr.Type != "typed-dimension" && !typedDims.Contains(constr.Type))
				.GroupBy(val => val.Type)
				.ToList();

			// ... and convert them into a read-only dictionary
			var dict = new Dictionary<string, IReadOnlyCollection<string>>();
			foreach (var item in constraintsByType)
			{
				// Values keep their order and may repeat; each type appears once as a key because
				// the groups are distinct.
				dict.Add(item.Key, item.Select(c => c.Value).ToReadOnly());
			}

			// finally... give that back to the caller
			return dict;
		}

		bool? _isTypedDimensional;
		bool? _isTypedSheet;
		bool? _isTypedRows;
	}
}
