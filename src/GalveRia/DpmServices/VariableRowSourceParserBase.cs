/*
 * Builds the ordered list of spreadsheet column headers for a table's variable rows. Typed
 * dimension columns come first, then one enumeration column per explicit dimension, then one
 * column per data column of the table. Each typed dimension's headers come from a cloned domain
 * definition fetched through the taxonomy service. Its nested items are walked recursively, and
 * only leaf items get a slash-separated path header. Each data column header takes the label of
 * the bottom-most labelled cell in that column, and enumeration or boolean columns also carry
 * their allowed values.
 */
namespace GalveRia.DpmServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Common;
	using Data;
	using Data.Enums;
	using Data.Interfaces;
	using Properties;

	public abstract class VariableRowSourceParserBase
	{
		private readonly Services.Contracts.Taxonomy.ITaxonomyService _taxonomyService;
		private readonly Services.Contracts.Validation.IValidationService _validationService;
		private readonly ITypedDomainItemFactory _typedDomainItemFactory;
		private readonly Services.Contracts.CurrentDocument.ICurrentDocumentService _currentDocumentService;

		protected VariableRowSourceParserBase(Services.Contracts.Taxonomy.ITaxonomyService taxonomyService, Services.Contracts.Validation.IValidationService validationService, ITypedDomainItemFactory typedDomainItemFactory, Services.Contracts.CurrentDocument.ICurrentDocumentService currentDocumentService)
		{
			_taxonomyService = taxonomyService;
			_validationService = validationService;
			_typedDomainItemFactory = typedDomainItemFactory;
			_currentDocumentService = currentDocumentService;
		}

		/// <summary>
		/// The three calls fix the column order. For example, one typed dimension without sub-items
		/// (names off), two explicit dimensions and three labelled data columns give 1 + 2 + 3
		/// headers in that order.
		/// </summary>
		protected List<ExcelHeaderInfo> GetHeaders(ITableEditor table, IEnumerable<TableExplicitDimensionInfo> explicitDimensions, ApplicationTaxonomy taxonomy, bool shouldUseDimensionNames)
		{
			var headers = new List<ExcelHeaderInfo>();
			AddTypedDomainItemHeaders(headers, table, taxonomy, shouldUseDimensionNames);
			AddExplicitDimensionHeaders(headers, explicitDimensions);
			AddXColumnHeaders(headers, table, taxonomy);
			return headers;
		}

		private void AddTypedDomainItemHeaders(List<ExcelHeaderInfo> headers, ITableEditor table, ApplicationTaxonomy taxonomy, bool shouldUseDimensionNames)
		{
			foreach (string typedDimensionHeaderId in table.TypedDimensionHeaderIds)
			{
				var typedDimension = _typedDomainItemFactory.Clone(GetTypedDimensionItemTemplate(typedDimensionHeaderId, taxonomy));
				var dataType = _validationService.GetTagDataType(typedDimension.TypeDefinition);

				// A "Name" column precedes the dimension when names are requested, and always when
				// the dimension has sub-items.
				if (shouldUseDimensionNames || typedDimension.Items.Any())
				{
					headers.Add(new ExcelHeaderInfo { Header = "Name" });
				}

				// A dimension without sub-items gets one value column titled with its element name
				// and data type, plus its column code when there is one. With sub-items, the leaf
				// path headers added next take its place.
				if (!typedDimension.Items.Any())
				{
					headers.Add(new ExcelHeaderInfo { Header = $"{typedDimension.ElementName} ({dataType})" + GetColumnCode(typedDimension, table) });
				}

				// Adds nothing for a dimension without sub-items.
				headers.AddRange(GetHeaders(typedDimension.Items, typedDimension.ElementName));
			}
		}

		private ITypedDomainItem GetTypedDimensionItemTemplate(string typedDimensionHeaderId, ApplicationTaxonomy taxonomy)
		{
			// Picks the first typed dimension whose Name equals the header id.
			var typedDimension = taxonomy.TypedDimensions.FirstOrDefault(dimension => dimension.Name == typedDimensionHeaderId);
			return _taxonomyService.GetTypedDomainDefinition(taxonomy.UniqueId, typedDimension);
		}

		private static void AddExplicitDimensionHeaders(ICollection<ExcelHeaderInfo> headers, IEnumerable<TableExplicitDimensionInfo> explicitDimensions)
		{
			foreach (var explicitDimension in explicitDimensions)
			{
				// The header text is the dimension's constraint, and the allowed values are the
				// labels of its explicit values.
				headers.Add(new ExcelHeaderInfo { Header = explicitDimension.Constraint, DataType = DataType.Enumeration, PossibleCellValues = explicitDimension.ExplicitPossibleValues.Select(e => e.Label).ToList() });
			}
		}

		private void AddXColumnHeaders(ICollection<ExcelHeaderInfo> headers, ITableEditor table, ApplicationTaxonomy taxonomy)
		{
			// Only columns past the offset hold data. For example, Columns 7 with ColumnOffset 2
			// gives at most 5 headers, for cells with X from 2 to 6.
			int columnsForX = table.Definition.Columns - table.Definition.ColumnOffset;

			for (int columnIndex = 0; columnIndex < columnsForX; columnIndex++)
			{
				// Among the labelled cells of this column, the one with the largest Y wins, so the
				// lowest label in the header block is used.
				var cellData = table
					.Definition
					.CellData
					.OrderByDescending(cell => cell.Y)
					.FirstOrDefault(cell => cell.X == columnIndex + table.Definition.ColumnOffset && cell.Labels.Count > 0);
				// A column with no labelled cell gets no header, so the header count can be below
				// columnsForX.
				if (cellData is null)
				{
					continue;
				}

				// Because Labels.Count > 0 was required, the fallback applies only when the first
				// label is null. It uses a 1-based number, so columnIndex 0 gives "Column 1".
				string headerLabel = cellData.Labels.FirstOrDefault() ?? $"Column {columnIndex + 1}";
				string dataType = cellData.DataType.ToString();
				var headerInfo = new ExcelHeaderInfo { Header = headerLabel + " (" + dataType + ")" };
				// Allowed values are looked up by the cell's type and element names, with the DPM
				// flag taken from the current document.
				if (cellData.DataType == DataType.Enumeration || cellData.DataType == DataType.Boolean)
				{
					headerInfo.PossibleCellValues = _validationService
					.GetEnumerationMembers(cellData.TypeName, taxonomy.UniqueId, cellData.ElementName, _currentDocumentService.CurrentDocument.IsDPMDocument)
						.Select(en => en.Label)
						.ToList();
				}

				headers.Add(headerInfo);
			}
		}

		/// <summary>
		/// Returns the code prefixed with a newline so it sits on its own line in the header, or an
		/// empty string when there is no code.
		/// </summary>
		private string GetColumnCode(ITypedDomainItem domItem, ITableEditor table)
		{
			string code = CellCodeStringHelper.GetColumnCodeForTypedDomainItem(domItem, table.Definition);
			if (string.IsNullOrEmpty(code))
				return string.Empty;
			return Environment.NewLine + code;
		}

		/// <summary>
		/// Recursive. A parent "Dim" with item A holding leaves B and C yields "Dim/A/B" and
		/// "Dim/A/C". A itself gets no header because it has children.
		/// </summary>
		private IEnumerable<ExcelHeaderInfo> GetHeaders(IEnumerable<ITypedDomainItem> items, string parent)
		{
			var headers = new List<ExcelHeaderInfo>();

			foreach (var item in items)
			{
				string header = parent + "/" + item.ElementName;
				if (item.Items.Count == 0)
				{
					headers.Add(new ExcelHeaderInfo { Header = header });
				}

				headers.AddRange(GetHeaders(item.Items, header));
			}

			return headers;
		}
	}
}
