using EnsureThat;

namespace GalveRia.DpmServices
{
	using System.Collections.Generic;
	using Data;
	using Data.Interfaces;
	using Models;

	/// <summary>
	/// Parses a variable row source, i.e. the data that will become the variable rows.
	/// </summary>
	public sealed class VariableRowSourceParser : IVariableRowSourceParser
	{
		private readonly IVariableRowImportTemplateParser _variableRowImportTemplateParser;
		private readonly ISqlVariableRowSourceParser _sqlVariableRowSourceParser;

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableRowSourceParser" /> class.
		/// </summary>
		/// <param name="variableRowImportTemplateParser">The variable row import template parser.</param>
		/// <param name="sqlVariableRowSourceParser">The SQL variable row source parser.</param>
		public VariableRowSourceParser(IVariableRowImportTemplateParser variableRowImportTemplateParser, ISqlVariableRowSourceParser sqlVariableRowSourceParser)
		{
			Ensure.That(variableRowImportTemplateParser, "variableRowImportTemplateParser").IsNotNull();
			Ensure.That(sqlVariableRowSourceParser, "sqlVariableRowSourceParser").IsNotNull();

			_variableRowImportTemplateParser = variableRowImportTemplateParser;
			_sqlVariableRowSourceParser = sqlVariableRowSourceParser;
		}

		public VariableRowImportTemplateParsingResult Parse(IVariableRowSource source, ApplicationTaxonomy taxonomy, ITableEditor targetTable, IReadOnlyCollection<ITableEditor> allTables)
		{
			// Dispatch is on the runtime type of the source. SqlEmptyVariableRowSource is tested
			// before SqlVariableRowSource, so if it derives from it, this order keeps it on the
			// empty path; moving it lower would make that case unreachable.
			switch (source)
			{
				case ExcelVariableRowSource excelSource:
					return _variableRowImportTemplateParser.Parse(excelSource, taxonomy, targetTable, allTables);
				case SqlEmptyVariableRowSource emptySource:
					return _sqlVariableRowSourceParser.Parse(emptySource);
				case SqlVariableRowSource sqlSource:
					return _sqlVariableRowSourceParser.Parse(sqlSource, taxonomy, targetTable);
				default:
					// Any source type not listed here, or a null source, ends in this exception
					// rather than an empty result.
					throw new System.ArgumentOutOfRangeException(nameof(source));
			}
		}
	}
}
