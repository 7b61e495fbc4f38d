/*
 * Turns a table layout XML document into a TableLayoutDefinition. GetTableLayoutDefinition finds
 * the table model root and its first table element. It then builds header definitions for the X, Y
 * and Z axes and positions cell definitions read from nested cells groups. Next it walks the Rows
 * by Columns grid to emit data cells and header cells, and finally prunes those cells and adjusts
 * their borders. The steps pass state through the _tableModelNameSpace, _tableModelElement,
 * _tableElement and _definition fields, so they must run in that order and one instance handles
 * one document at a time. Data cells inherit constraints and cell codes from the X and Y headers
 * covering them, with generated row and column codes as a fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Common.Extensions;
using Data;
using EnsureThat;
using TaxonomyData;
using TaxonomyParser;
using log4net;
using static MoreLinq.Extensions.ForEachExtension;
using Services.Helpers;
using Data.Interfaces;

namespace Services
{
	/// <summary>
	/// Processes XML Table Layout file into table layout definition
	/// </summary>
	public sealed class TableLayoutProcessor : ITableLayoutProcessor
	{
		#region Fields

		/// <summary>
		/// Shared logger, used only by LogLayoutProcessingError to report failures that
		/// GetTableLayoutDefinition swallows.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger( typeof( TableLayoutProcessor ) );

		/// <summary>
		/// Two table model namespaces tried in this order; whichever one matches the root element
		/// stays in _tableModelNameSpace and qualifies every element name looked up later.
		/// </summary>
		private const string TableModelDefaultNamespace = "http://xbrl.org/PWD/2013-05-17/table/model";
		private const string TableModelAlternateNamespace = "http://xbrl.org/2014/table/model";

		/// <summary>
		/// Local names of the table model elements and attributes. Elements are qualified with
		/// _tableModelNameSpace through XNameHelper, while attributes are read unqualified;
		/// LabelAttributeName also serves as the local name of label child elements.
		/// </summary>
		private const string TableModelElementName = "tableModel";
		private const string TableSetElementName = "tableSet";
		private const string TableElementName = "table";
		private const string HeadersElementName = "headers";
		private const string HeaderElementName = "header";
		private const string CellsElementName = "cells";
		private const string CellElementName = "cell";
		private const string LabelAttributeName = "label";
		private const string RoleAttributeName = "role";
		private const string ShouldBeCreatedAsVariableRowAttributeName = "shouldBeCreatedAsVariableRow";
		private const string TableCodeAttributeName = "tableCode";
		private const string DispositionAttributeName = "disposition";
		/// <summary>
		/// Constraint type that ValidateTableLayout counts when checking whether each data cell has
		/// exactly one concept.
		/// </summary>
		private const string ConceptTypeString = "concept";

		/// <summary>
		/// Only cell definitions with this Z are looked up while generating the grid, so
		/// definitions positioned with any other Z never become data cells.
		/// </summary>
		private const int DefaultZIndex = 0;

		/// <summary>
		/// Written by GetTableModelElement on every lookup attempt, so after
		/// GetTableModelElementAndNamespace it holds the namespace of the last attempt, which is
		/// the matching one when a root element was found.
		/// </summary>
		private string _tableModelNameSpace;

		private readonly ITableLayoutProcessorSettings _settings;
		private readonly ICellCodeFactory _cellCodeFactory;

		/// <summary>
		/// Per-document state written by Initialize and ConstructTableDefinition and read by every
		/// later step; each call to GetTableLayoutDefinition overwrites it.
		/// </summary>
		private XElement _tableModelElement;
		private XElement _tableElement;
		private TableLayoutDefinition _definition;
		#endregion

		#region Constructor

		/// <summary>
		/// Creates the processor with given settings and cell code factory
		/// </summary>
		/// <param name="settings">Processing settings</param>
		/// <param name="cellCodeFactory">Cell code factory</param>
		public TableLayoutProcessor( ITableLayoutProcessorSettings settings, ICellCodeFactory cellCodeFactory )
		{
            // Both dependencies are required; a null argument throws here in the constructor
            // instead of being caught by the handler in GetTableLayoutDefinition.
            Ensure.That( settings, nameof( settings ) ).IsNotNull();
			Ensure.That( cellCodeFactory, nameof( cellCodeFactory ) ).IsNotNull();

			_settings = settings;
			_cellCodeFactory = cellCodeFactory;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Builds table layout definition from the table layout XML document.
		/// </summary>
		/// <param name="document">Table layout document</param>
		/// <param name="tableEntryId">Table entry identifier</param>
		/// <returns>Table layout definition</returns>
		public ITableLayoutDefinition GetTableLayoutDefinition( XDocument document, string tableEntryId )
		{
			// Each of the four steps depends on fields set by the ones before it. Any exception,
			// including an unparsable span, rollup or blocked value, is logged and swallowed.
			// Callers then receive whatever _definition holds at that moment: a partly built
			// definition, the one from an earlier call, or null.
			try
			{
				Initialize( document );
				ConstructTableDefinition( tableEntryId );
				GenerateCells();
				Postprocess();
			}
			catch ( Exception ex )
			{
				LogLayoutProcessingError( tableEntryId, ex );
			}
			return _definition;
		}

		/// <summary>
		/// Add cell code to newCell based on newCell and table definition.
		/// </summary>
		/// <param name="definition">Definition</param>
		/// <param name="newCell">Cell</param>
		public void AddDefaultColumnsCellCode( ITableLayoutDefinition definition, TableCellData newCell )
		{
            // Turns the grid column into a one-based data column number; with ColumnOffset 2, X 2
            // gives 1 and X 5 gives 4. The helper is asked for an RC code by table name and that
            // number. This method adds a code without checking for an existing X code, while
            // AddDefaultCellCodes calls it only when none is present.
            int index = ( newCell.X - definition.ColumnOffset + 1 ); // one based index
		    string cellCode = MissingTableCellCodesHelper.GetColumnRCCode( definition.TableName, index );
		    if ( !String.IsNullOrEmpty( cellCode ) )
		    {
                newCell.CellCodes.Add( GetCellCode( Axis.X, cellCode, CellCodeSchema.RC ) );
		    }
		    else
		    {
                // An empty helper result falls back to a code built from the number itself, so
                // data column 4 becomes 040.
                newCell.CellCodes.Add( GetDefaultCellCode( index, Axis.X ) );
		    }
		}

		/// <summary>
		/// Merges list with constraints
		/// </summary>
		/// <param name="target">target constraint collection</param>
		/// <param name="listToMerge">constraints to merge</param>
		public static void AddConstraints( IList<TableAxisConstraintBase> target, IReadOnlyList<TableAxisConstraint> listToMerge )
		{
			// Each incoming constraint replaces the first target item that EqualsByType reports as
			// matching, so a later header overrides an earlier one of the same kind.
			// Typed-dimension constraints are never removed and accumulate instead. Constraints
			// are appended in listToMerge order, so a later item in the same list can also replace
			// an earlier one.
			foreach ( var constraint in listToMerge)
			{
				var existingConstraint = target.Where( item => item.EqualsByType( constraint ) ).FirstOrDefault();

				// Only the first match is removed; if target already held two matching items, the
				// second stays alongside the new one.
				if ( existingConstraint != null && constraint.Type != "typed-dimension" )
				{
					target.Remove( existingConstraint );
				}

				target.Add( constraint );
			}
		}

		/// <summary>
		/// Extracts cell codes from Header cell definition and adds it to collection.
		/// </summary>
		/// <param name="cellCodes">Proper collection.</param>
		/// <param name="hcDefinition">Definition.</param>
		/// <param name="axis">Axis.</param>
		public void AddCellCodes( ICollection<CellCode> cellCodes, TableHeaderCellDefinition hcDefinition, Axis axis )
		{
			// A header cell without a code leaves the collection unchanged. Otherwise the
			// factory's code replaces the first existing code on the same axis. Because
			// GenerateDataCell applies every header of an axis in order, the last header carrying
			// a code wins.
			if ( !String.IsNullOrEmpty( hcDefinition.CellCode ) )
			{
				var item = cellCodes.Where( code => code.Axis == axis ).FirstOrDefault();
				if ( item != null )
				{
					cellCodes.Remove( item );
				}
				cellCodes.Add( _cellCodeFactory.GetCellCode( axis, 
				                                             hcDefinition.CellCode, 
				                                             hcDefinition.CellCodeSchema ) );
			}
		}

		/// <summary>
		/// Gets header cell definition regardless if it's spanned or not and returns it.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="headerDefinition">Definition.</param>
		/// <param name="useRange">If set to <c>true</c> use range.</param>
		public static TableHeaderCellDefinition GetHeaderCell( int index, TableHeaderDefinition headerDefinition, bool useRange )
		{
			// Three lookup modes. Without spanned cells, index is a direct list position and an
			// index past the end gives null. With spanned cells and useRange false, only a cell
			// starting exactly at index is returned. With useRange true, the cell whose StartIndex
			// to EndIndex range covers index is returned. For cells spanning 0-1 and 2-4, index 3
			// gives null without range and the second cell with range, while index 2 gives the
			// second cell either way.
			TableHeaderCellDefinition returnValue = null;
			var headerCells = headerDefinition.HeaderCells;

			if ( !headerDefinition.HasSpannedCells )
			{
				if ( index < headerCells.Count )
				{
					returnValue = headerCells[ index ];
				}
			}
			else
			{
				if ( !useRange )
				{
					var query = from item in headerCells
								where index == item.StartIndex
								select item;

					// When no cell starts at index, DefaultIfEmpty yields a single null element,
					// so First returns null instead of throwing.
					var items = query.DefaultIfEmpty( null );
					if ( items != null )
					{
						returnValue = items.First();
					}
				}
				else
				{
					var headerCell =
						( from item in headerCells
						  where index >= item.StartIndex && index <= item.EndIndex
						  select item ).FirstOrDefault();

					if ( headerCell != null )
					{
						returnValue = headerCell;
					}
				}
			}
			return returnValue;
		}

		#endregion Public Methods

		#region Private Methods

		#region XML Document processing

		/// <summary>
		/// Sets up xml document related helper structures
		/// </summary>
		/// <param name="document"></param>
		private void Initialize( XDocument document )
		{
			// The namespace must be resolved first, since the table and tableSet names are built
			// from it.
			GetTableModelElementAndNamespace( document );
			GetTableElement();
		}

		private void GetTableModelElementAndNamespace( XDocument document )
		{
			// XDocument.Element matches only the root element, so the alternate namespace is tried
			// only when the root is not a tableModel in the default one.
			_tableModelElement = GetTableModelElement( TableModelDefaultNamespace, document );
			if ( _tableModelElement == null )
			{
				_tableModelElement = GetTableModelElement( TableModelAlternateNamespace, document );
			}
		}

		private XElement GetTableModelElement( string @namespace, XDocument document )
		{
			// The namespace is recorded even when the lookup fails, which is how the caller ends
			// up with the namespace that matched.
			_tableModelNameSpace = @namespace;
			return document.Element( XNameHelper.GetXName( _tableModelNameSpace, TableModelElementName ) );
		}

		private void ConstructTableDefinition( string tableEntryId )
		{
			// InitializeTableDefinition creates _definition, which the header and cell steps then
			// fill, so it must run first.
			InitializeTableDefinition( tableEntryId );
			GetHeaderDefinitions();
			GetCellDefinitions();
		}

		private void InitializeTableDefinition( string tableEntryId )
		{
			// Missing label or role attributes become empty strings through GetAttribute, and the
			// table code falls back to the role's last path segment.
			_definition = new TableLayoutDefinition
			{
				DefinitionId = tableEntryId,
				TableName = GetTableElementAttribute( LabelAttributeName ),
				HypercubeRole = GetTableElementAttribute( RoleAttributeName ),
				TableCode = GetTableCode(),
				ShouldBeCreatedAsVariableRow = _tableElement.ParseBoolTypeOrDefault( ShouldBeCreatedAsVariableRowAttributeName ),
			};

			// Namespace declarations come only from the tableModel root element, not from the
			// table element or its descendants.
			_definition.Namespaces.AddRange( GetNamespaces() );
		}

		/// <summary>
		/// Finds and processes header definitions for axes
		/// </summary>
		private void GetHeaderDefinitions()
		{
			// Each axis list receives only non-empty headers, in document order, and later code
			// indexes these lists directly by grid row or column.
			_definition.XAxis.AddRange( GetHeaderDefinitions( Axis.X ) );
			_definition.YAxis.AddRange( GetHeaderDefinitions( Axis.Y ) );
			_definition.ZAxis.AddRange( GetHeaderDefinitions( Axis.Z ) );
		}

		/// <summary>
		/// Finds and Processes cell definitions for table
		/// </summary>
		private void GetCellDefinitions()
		{
			// Cells are nested four deep: z-disposed cells groups under the table, y-disposed
			// groups inside each, x-disposed groups inside those, and cell elements innermost. The
			// position in the innermost list plus ColumnOffset becomes X, the x-group position
			// plus RowOffset becomes Y, and the y-group position becomes Z; the z-group position
			// is not used. With offsets 2 and 3, the second cell of the first x group in the first
			// y group lands at X 3, Y 3, Z 0.
			var zCells = GetCellsForAxis( _tableElement, Axis.Z );
			foreach ( var zCell in zCells )
			{
				var yCells = GetCellsForAxis( zCell, Axis.Y );
				foreach ( var yCell in yCells )
				{
					// XElement keeps reference equality, so IndexOf returns the element's own
					// position, found by a linear scan for each item.
					var yIndex = yCells.IndexOf( yCell );

					var xCells = GetCellsForAxis( yCell, Axis.X );
					foreach ( var xCell in xCells )
					{
						var xIndex = xCells.IndexOf( xCell );
                        var trueCells = xCell.Elements(XNameHelper.GetXName(_tableModelNameSpace, CellElementName)).ToList();
						foreach ( var cell in trueCells )
						{
							var trueIndex = trueCells.IndexOf( cell );

							var cellDefinition = ProcessCellDefinition( cell, trueIndex + _definition.ColumnOffset, xIndex + _definition.RowOffset, yIndex );
							_definition.Cells.Add( cellDefinition );
						}
					}
				}
			}
		}

		/// <summary>
		/// Alias is the declaring attribute's local name: a prefixed declaration yields its prefix,
		/// while the default namespace declaration yields xmlns.
		/// </summary>
		private List<NamespaceReference> GetNamespaces()
		{
			List<NamespaceReference> returnValue = new List<NamespaceReference>();

			foreach ( XAttribute attribute in _tableModelElement.Attributes() )
			{
				if ( attribute.IsNamespaceDeclaration )
				{
					returnValue.Add( new NamespaceReference
					{
						Alias = attribute.Name.LocalName,
						Uri = attribute.Value
					} );
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Only the first table of the first tableSet is processed. First throws when there is no
		/// table, and a missing tableSet or tableModel causes a NullReferenceException; both end in
		/// the handler of GetTableLayoutDefinition.
		/// </summary>
		private void GetTableElement()
		{
			var tableXname = XNameHelper.GetXName( _tableModelNameSpace, TableElementName );
			_tableElement = GetTableSetElement( _tableModelElement ).Elements( tableXname ).First();
		}

		private XElement GetTableSetElement( XElement tableModelElement )
		{
			string tableSetXName = XNameHelper.GetXName( _tableModelNameSpace, TableSetElementName );
			return tableModelElement.Element( tableSetXName );
		}

		private string GetTableElementAttribute( string attributeName )
		{
			return GetAttribute( _tableElement, attributeName );
		}

		/// <summary>
		/// Missing attributes read as an empty string, so callers can compare and split the result
		/// without null checks.
		/// </summary>
		private string GetAttribute( XElement element, string attributeName )
		{
			return element.Attribute( attributeName )?.Value ?? string.Empty;
		}

		/// <summary>
		/// A missing or whitespace-only tableCode falls back to the role's last path segment, so a
		/// role ending in /T1 gives T1 and a role without a slash is used whole.
		/// </summary>
		private string GetTableCode()
		{
			var definedTableCode = GetTableElementAttribute( TableCodeAttributeName );
			return string.IsNullOrWhiteSpace(definedTableCode) ? GetDefaultTableCode() : definedTableCode;
		}

		private string GetDefaultTableCode()
		{
			// An empty role gives an empty code, because splitting an empty string yields one
			// empty element.
			return GetTableElementAttribute( RoleAttributeName ).Split( '/' ).Last();
		}


		/// <summary>
		/// Headers whose elements yield no header cells are dropped, so positions in the returned
		/// list count only non-empty headers.
		/// </summary>
		private List<TableHeaderDefinition> GetHeaderDefinitions( Axis axis )
		{
			List<TableHeaderDefinition> returnValue = new List<TableHeaderDefinition>();

			foreach ( var element in GetAxisHeaders( axis ) )
			{
				var header = ProcessHeaderDefinition( element, axis );
				if ( axis == Axis.Y && HasYAxis() )
				{
					DoRowCheckSum( header );
				}
				if ( header.HeaderCells.Count > 0 )
				{ // not empty header
					returnValue.Add( header );
				}
			}
			return returnValue;
		}

		private bool HasYAxis()
		{
			return _definition.YAxis.Count > 0;
		}

		/// <summary>
		/// When the length covered by the header, its largest EndIndex plus one, differs from
		/// _definition.RowChecksum, every span is reset to 1 and start indices are rebuilt, so each
		/// cell then occupies a single row.
		/// </summary>
		private void DoRowCheckSum( TableHeaderDefinition headerDefinition )
		{
			// GetHeaderCellCount may return -1 !
			if ( GetHeaderCellCount( headerDefinition.HeaderCells ) != _definition.RowChecksum )
			{
				headerDefinition.HeaderCells.ForEach( item => item.Span = 1 );
				headerDefinition.RecalculateStartIndices();
			}
		}

		/// <summary>
		/// Gathers header elements from every headers group whose disposition equals the lowercase
		/// axis name, keeping document order across groups.
		/// </summary>
		private List<XElement> GetAxisHeaders( Axis axis )
		{
			var axisName = GetAxisName( axis );

			var headers = XNameHelper.GetXName( _tableModelNameSpace, HeadersElementName );
			var headersElements = _tableElement.Elements( headers );

			var header = XNameHelper.GetXName( _tableModelNameSpace, HeaderElementName );

			var headersFromAxis =
				from headersElement in headersElements where IsElementFromAxis( headersElement, axisName )
				from headerXelement in headersElement.Elements( header )
				select headerXelement;

			return headersFromAxis.ToList();
		}

		/// <summary>
		/// Depends on the enum member names: Axis.X becomes x, matching disposition values in the
		/// XML.
		/// </summary>
		private string GetAxisName( Axis axis )
		{
			return axis.ToString().ToLower();
		}

		private bool IsElementFromAxis( XElement element, Axis axis )
		{
			return IsElementFromAxis( element, GetAxisName( axis ) );
		}

		private bool IsElementFromAxis( XElement element, string axisName )
		{
			// The comparison is exact, so a disposition that differs in case or surrounding
			// whitespace leaves the element unmatched.
			if ( GetAttribute( element, DispositionAttributeName ) == axisName )
				return true;
			return false;
		}

		/// <summary>
		/// Only direct children of parentElement are searched, so each level of GetCellDefinitions
		/// must mirror the XML nesting exactly.
		/// </summary>
		private List<XElement> GetCellsForAxis( XElement parentElement, Axis axis )
		{
			var cells = XNameHelper.GetXName( _tableModelNameSpace, CellsElementName );
			var query = from variantCells in parentElement.Elements( cells ) where IsElementFromAxis( variantCells, axis ) select variantCells;

			return query.ToList();
		}

		#endregion

		#region Cells specification

		#region Cells generation

		/// <summary>
		/// Generates cell definitions data from xml cell definitions
		/// </summary>
		private void GenerateCells()
		{
			// Walks the grid column by column. A position is a data cell when a Z 0 cell
			// definition exists there; otherwise it can be a column header cell or a row header
			// cell, and the top-left corner produces nothing. The order matters for rollups: the
			// cell above in the same column is generated earlier in the inner loop, and the cell
			// to the left comes from the previous column pass, so both are already in CellData
			// when a rollup looks for its parent.
			bool tableRequiresDataCellGeneration = DoesTableRequireDataCellGeneration();
			for ( int xIndex = 0; xIndex < _definition.Columns; xIndex++ )
			{
				for ( int yIndex = 0; yIndex < _definition.Rows; yIndex++ )
				{
					TableCellDefinition tableCellDefinition = GetCellFromDefinition( xIndex, yIndex );

					if ( IsDataCell( tableCellDefinition ) )
					{
						// When data cell generation is not required, only data positions are
						// skipped and header cells are still produced. Blocked cells are emitted
						// only when the settings ask for them.
						if ( tableRequiresDataCellGeneration && ShouldGenerateDataCell( tableCellDefinition ) )
						{
							_definition.CellData.Add( GenerateDataCell( xIndex, yIndex ) );
						}
					}
					else
					{
						if ( IsColumnHeaderCell( xIndex, yIndex ) )
						{
							_definition.CellData.Add( GenerateColumnHeaderCell( xIndex, yIndex ) );
						}
						if ( IsRowHeaderCell( xIndex, yIndex ) )
						{
							_definition.CellData.Add( GenerateRowHeaderCell( xIndex, yIndex ) );
						}
					}
				}
			}
		}

		/// <summary>
		/// Linear search over every cell definition for each grid position; a null result marks a
		/// position without a data cell.
		/// </summary>
		private TableCellDefinition GetCellFromDefinition( int xIndex, int yIndex )
		{
			TableCellDefinition tableCellDefinition =
				_definition.Cells.FirstOrDefault( cell => cell.X == xIndex && cell.Y == yIndex && cell.Z == DefaultZIndex );
			return tableCellDefinition;
		}

		/// <summary>
		/// True for tables without typed dimensions, or for tables where IsTypedSheet is set but
		/// IsTypedRows is not.
		/// </summary>
		private bool DoesTableRequireDataCellGeneration()
		{
			return IsFixedTable() || IsXYLayoutFixedTable();
		}

		private bool IsFixedTable()
		{
			return !_definition.IsTypedDimensional;
		}

		private bool IsXYLayoutFixedTable()
		{
			return !_definition.IsTypedRows && _definition.IsTypedSheet;
		}

		private bool IsDataCell( TableCellDefinition cellDefinition )
		{
			return cellDefinition != null;
		}

		private bool ShouldGenerateDataCell( TableCellDefinition cellDefinition )
		{
			return !cellDefinition.IsBlocked || _settings.ShouldGenerateDataCellsForBlockedCells;
		}

		#endregion Cells generation

		#region Data cell

		/// <summary>
		/// Y headers are applied before X headers, so an X constraint matching a Y one by type
		/// replaces it, and an X code does not replace a Y code. Default codes are added afterwards
		/// only for axes still lacking a code.
		/// </summary>
		private TableCellData GenerateDataCell( int xIndex, int yIndex )
		{
			var newCell = new TableCellData
			{
				X = xIndex,
				Y = yIndex,
				IsDataPoint = true
			};

			AddCellCodesAndConstraintsFromHeader( newCell, GetRowHeaderIndex( yIndex ), Axis.Y );
			AddCellCodesAndConstraintsFromHeader( newCell, GetColumnHeaderIndex( xIndex ), Axis.X );
			AddDefaultCellCodes( newCell, _definition );

			return newCell;
		}

		private void AddCellCodesAndConstraintsFromHeader( TableCellData newCell, int headerIndex, Axis axis )
		{
			// Only X and Y headers map to grid positions, so a request for Z is rejected.
			if ( axis == Axis.Z )
			{
				throw new ArgumentOutOfRangeException( "Cannot get cell codes and constraints form Z-axis header" );
			}
			// A negative index, meaning a position before the offset, adds nothing here; such a
			// cell still receives default codes later.
			if ( headerIndex >= 0 )
			{
				IList<TableHeaderDefinition> headerCollection = axis == Axis.X ?
					_definition.XAxis : _definition.YAxis;
				foreach ( var headerDef in headerCollection )
				{
					// The range lookup lets a data column under a spanned header inherit that
					// header's constraints. Every header on the axis must cover the index;
					// otherwise the layout is reported invalid and processing stops in
					// GetTableLayoutDefinition.
					TableHeaderCellDefinition hcDefinition = GetHeaderCell( headerIndex, headerDef, true );
					if ( hcDefinition == null )
					{
						throw new InvalidOperationException( GetInvalidTableLayoutErrorDetails( headerDef ) );
					}
					AddConstraints( newCell.ConstraintsIncludingComplex, hcDefinition.Constraints );
					AddCellCodes( newCell.CellCodes, hcDefinition, axis );
				}
			}
		}

		private string GetInvalidTableLayoutErrorDetails( TableHeaderDefinition headerDefinition )
		{
			// Identifies the table and the header that failed to cover a data position, for the
			// log written by LogLayoutProcessingError.
			return string.Format( "Table layout invalid : \nTableDefinitionId {0}\nTableName {1}\nheaderDefinition.Label: {2}", _definition.DefinitionId, _definition.TableName, headerDefinition.Label );
		}
		#endregion Data cell

		#region Header cell

		private bool IsColumnHeaderCell( int xIndex, int yIndex )
		{
			// Column headers fill the rows above RowOffset from ColumnOffset rightward; with
			// ColumnOffset 2 and RowOffset 3, position X 4 Y 1 is a column header cell.
			return xIndex >= _definition.ColumnOffset && yIndex < _definition.RowOffset;
		}

		private bool IsRowHeaderCell( int xIndex, int yIndex )
		{
			// Row headers fill the columns left of ColumnOffset from RowOffset downward, the
			// mirror of IsColumnHeaderCell.
			return yIndex >= _definition.RowOffset && xIndex < _definition.ColumnOffset;
		}

		private TableCellData GenerateColumnHeaderCell( int xIndex, int yIndex )
		{
			var newCell = new TableCellData
			{
				X = xIndex,
				Y = yIndex
			};

			var columnOffset = GetColumnHeaderIndex( xIndex );
			// The grid row selects which X header level is drawn, so XAxis needs an entry for
			// every row above RowOffset, otherwise the indexer throws.
			var xHeaderDefinition = _definition.XAxis[ yIndex ];
			// Only a header cell starting exactly at this column supplies labels, span and
			// constraints; columns inside a span fall through to the range branch below, which
			// sets borders only.
			var headerCell = GetHeaderCell( columnOffset, xHeaderDefinition );
			if ( headerCell != null )
			{
				newCell.Labels.AddRange( headerCell.Labels );

				newCell.IsRollup = headerCell.IsRollup;
				newCell.ColSpan = headerCell.Span;
				newCell.ConstraintsIncludingComplex.AddRange( headerCell.Constraints.Clone() );

				if ( newCell.ColSpan > 1 )
				{
					// Left-Top border for all cells spanning several columns
					newCell.Borders = CellBorders.Left | CellBorders.Top;
					if ( !newCell.IsRollup )
					{
						newCell.Borders |= CellBorders.Bottom;
					}
				}
				else if ( newCell.IsRollup )
				{
					// A single-column rollup walks upward through the cells already generated in
					// this column, until it reaches a cell that is not a rollup or finds no cell.
					newCell.Borders = CellBorders.Left | CellBorders.Right | CellBorders.Bottom;

					// because rollups can span many levels we check whether there is a parent that is also a rollup, until we find the concrete parent
					int currentY = newCell.Y - 1;
					ITableCellData parentCell;
					while ( true )
					{
						// Comparing against SpannedX finds a parent that spans several columns
						// even when it starts to the left of this one.
						parentCell = _definition.CellData.FirstOrDefault( cellDef => cellDef.X <= newCell.X && cellDef.SpannedX >= newCell.X && cellDef.Y == currentY && cellDef.Z == newCell.Z );

						if ( parentCell == null || !parentCell.IsRollup )
						{
							break;
						}

						// Intermediate rollup ancestors keep only side borders, so the stacked
						// cells render as one vertical block.
						parentCell.Borders = CellBorders.Left | CellBorders.Right;
						currentY--;
					}

					if ( parentCell != null )
					{
						// RollupX records how far left the parent starts; a parent at X 3 above a
						// rollup at X 5 gets 2, and its RowSpan grows by one to cover the rollup
						// row.
						parentCell.RollupX = Math.Abs( parentCell.X - newCell.X );
						parentCell.RowSpan++;
						parentCell.Borders = CellBorders.Left | CellBorders.Top;
					}
				}
			}
			else
			{
				// No header cell starts at this column, so it lies inside a span; for a header
				// spanning 2-4, header columns 3 and 4 reach this branch.
				var headerCellDefinition = GetHeaderCell( columnOffset, xHeaderDefinition, true );
				if ( headerCellDefinition != null )
				{
					// Only the last column covered by a multi-column header gets a right border.
					newCell.Borders = ( ( columnOffset != headerCellDefinition.EndIndex ) )
						? CellBorders.Top
						: ( CellBorders.Top | CellBorders.Right );

					// Rollup spans stay open at the bottom so the rollup cells beneath connect
					// visually.
					if ( !headerCellDefinition.IsRollup )
					{
						newCell.Borders |= CellBorders.Bottom;
					}
				}
			}
			return newCell;
		}

		/// <summary>
		/// Mirrors GenerateColumnHeaderCell with the axes swapped: the grid column selects the Y
		/// header level, and a one-row rollup walks leftward to widen its first non-rollup parent
		/// by one column.
		/// </summary>
		private TableCellData GenerateRowHeaderCell( int xIndex, int yIndex )
		{
			var newCell = new TableCellData
			{
				X = xIndex,
				Y = yIndex
			};

			int rowOffset = GetRowHeaderIndex( yIndex );
			// YAxis needs an entry for every column left of ColumnOffset, otherwise the indexer
			// throws.
			var yHeaderDefinition = _definition.YAxis[ xIndex ];
			var headerCell = GetHeaderCell( rowOffset, yHeaderDefinition );
			if ( headerCell != null )
			{
				newCell.Labels.AddRange( headerCell.Labels );
				newCell.IsRollup = headerCell.IsRollup;
				newCell.RowSpan = headerCell.Span;
				newCell.ConstraintsIncludingComplex.AddRange( headerCell.Constraints.Clone() );

				if ( newCell.RowSpan > 1 )
				{
					// Top border for all cells spanning several rows
					newCell.Borders = CellBorders.Top;
					if ( !newCell.IsRollup )
					{
						newCell.Borders |= CellBorders.Left;
					}
				}
				else if ( newCell.IsRollup )
				{
					newCell.Borders = CellBorders.Top | CellBorders.Bottom;

					// because rollups can span many levels we check whether there is a parent that is also a rollup, until we find the concrete parent
					int currentX = newCell.X - 1;
					ITableCellData parentCell;
					while ( true )
					{
						// Unlike the column case, the parent must start exactly at currentX, and
						// intermediate rollups keep their borders.
						parentCell = _definition.CellData.FirstOrDefault( cellDef => cellDef.X == currentX && cellDef.Y == newCell.Y && cellDef.Z == newCell.Z );

						if ( parentCell == null || !parentCell.IsRollup )
						{
							break;
						}
						currentX--;
					}

					if ( parentCell != null )
					{
						parentCell.ColSpan++;
					}
				}

				// if there is a complex contraint that is a typed-dimension, then it is treated as the header cell 
				var typedDimensionIds = headerCell.Constraints.Where( contraint => contraint.Type == "typed-dimension" ).Select( contraint => contraint.Value );
				// This runs after the rollup handling and overrides ColSpan with the full Columns
				// count; the typed-dimension values are copied into TypedDimensionIds, which is
				// empty when only ShouldBeCreatedAsVariableRow applies.
				if ( _definition.ShouldBeCreatedAsVariableRow || typedDimensionIds.Count() > 0 )
				{
					newCell.ColSpan = _definition.Columns;
					newCell.IsTypedDimensionHeader = true;
					newCell.TypedDimensionIds = new List<string>( typedDimensionIds );
				}
			}
			else
			{
				// Inside a multi-row span only the span's last row gets a bottom border; for a
				// header covering rows 1-3, row 2 gets none and row 3 gets Bottom, and non-rollup
				// spans also get a left border.
				var headerCellDefinition = GetHeaderCell( rowOffset, yHeaderDefinition, true );
				if ( headerCellDefinition != null )
				{
					newCell.Borders = ( rowOffset != headerCellDefinition.EndIndex ) ? CellBorders.None : CellBorders.Bottom;

					if ( !headerCellDefinition.IsRollup )
					{
						newCell.Borders |= CellBorders.Left;
					}
				}
			}
			return newCell;
		}

		private int GetRowHeaderIndex( int yIndex )
		{
			// With RowOffset 3, grid row 5 is header index 2; rows in the header area give
			// negative values.
			return yIndex - _definition.RowOffset;
		}

		private int GetColumnHeaderIndex( int xIndex )
		{
			// With ColumnOffset 2, grid column 2 is header index 0.
			return xIndex - _definition.ColumnOffset;
		}
		#endregion Header cell

		/// <summary>
		/// Some actions require specially prepared data
		/// </summary>
		private void Postprocess()
		{
			// Pruning runs before border fixing, so borders are adjusted only on cells that
			// remain.
			RemoveCellsAfterRollupProcessing();
			FixCellBorders();
		}

		private void RemoveCellsAfterRollupProcessing()
		{
			// Non-data cells whose Labels and Constraints are both empty are dropped; ToList
			// snapshots the selection because CellData is modified in the loop.
			var cellsToRemove = _definition.CellData.Where( cell => !cell.IsDataPoint && !ShouldIncludeCellForLayoutPurposes( cell ) ).ToList();
			foreach ( var cell in cellsToRemove )
			{
				_definition.CellData.Remove( cell );
			}
		}

		private void FixCellBorders()
		{
			foreach ( var  cell in _definition.CellData )
			{
				// Row header cells below RowOffset that span all header columns get a right
				// border. The comparisons are strict, so cells exactly at row RowOffset or column
				// ColumnOffset are untouched.
				if ( cell.X < _definition.ColumnOffset && cell.Y > _definition.RowOffset && cell.ColSpan == _definition.ColumnOffset )
				{
					cell.Borders |= CellBorders.Right;
				}
				// Column header cells right of ColumnOffset whose ColSpan equals the full column
				// count also get a right border.
				if ( cell.X > _definition.ColumnOffset && cell.Y < _definition.RowOffset && cell.ColSpan == _definition.Columns )
				{
					cell.Borders |= CellBorders.Right;
				}
			}
		}

		private bool ShouldIncludeCellForLayoutPurposes( ITableCellData newCell )
		{
			// Labels or Constraints, either being non-empty, keep a non-data cell in CellData.
			return newCell.Labels.Any() || newCell.Constraints.Any();
		}

		private void ValidateTableLayout()
		{
			// A data cell fails when no concept constraint appears among its own constraints or
			// any Z header constraint, or when more than one comes from a non-Z axis. An empty
			// LayoutValidationReport means every cell passed. Otherwise the report lists the
			// failing cells with header-relative coordinates.
			bool isValid = true;

			StringBuilder lines = new StringBuilder();
			lines.AppendLine( "----------------------------------------------------------------------" );
			lines.AppendLine( String.Format( "Table name : {0}", _definition.TableName ) );
			foreach ( var dataCell in _definition.DataCells )
			{
				var conceptConstraints = GetConceptConstraints( dataCell );

				if ( !conceptConstraints.Any() )
				{
					isValid = false;
					lines.AppendLine( String.Format( "Cell X:{0} Y:{1} Z:{2} - Missing concept constraint.",
						dataCell.X - _definition.ColumnOffset,
						dataCell.Y - _definition.RowOffset,
						dataCell.Z ) );
				}

				if ( conceptConstraints.Count( c => c.Axis != Axis.Z ) > 1 )
				{
					isValid = false;
					lines.AppendLine( String.Format( "Cell X:{0} Y:{1} Z:{2} - Multiple concept constraints.",
						dataCell.X - _definition.ColumnOffset,
						dataCell.Y - _definition.RowOffset,
						dataCell.Z ) );
				}
			}

			lines.AppendLine( "----------------------------------------------------------------------" );
			_definition.LayoutValidationReport = isValid ? String.Empty : lines.ToString();
		}

		private IReadOnlyCollection<TableAxisConstraint> GetConceptConstraints( ITableCellData dataCell )
		{
			return GetCellConstraints( dataCell ).Where( constraint => constraint.Type == ConceptTypeString ).ToList();
		}

		private IEnumerable<TableAxisConstraint> GetCellConstraints( ITableCellData dataCell )
		{
			// Union removes duplicates using TableAxisConstraint equality, so a Z constraint equal
			// to one of the cell's own is counted once.
			return dataCell.Constraints.Union( GetTableZAxisConstraints() );
		}

		private IEnumerable<TableAxisConstraint> GetTableZAxisConstraints()
		{
			// Flattens every cell of every Z header, so the constraints of all Z headers apply to
			// each data cell.
			var constraints = _definition.ZAxis.SelectMany( h => h.HeaderCells ).SelectMany( c => c.Constraints );
			return constraints;
		}

		private void LogLayoutProcessingError( string tableEntryId, Exception ex )
		{
			// _definition is still null when the first call fails before InitializeTableDefinition
			// runs, hence the guard for the table code.
			Log.ErrorFormat( "Exception processing Table Layout : {0}, {1} \nException : {2}\nMessage : {3}\nStackTrace : {4}",
				tableEntryId,
				_definition != null ? _definition.TableCode : "null",
				ex,
				ex.Message,
				ex.StackTrace );
		}

		/// <summary>
		/// Adds cell codes for axes, if none specified in header.
		/// </summary>
		/// <param name="newCell"></param>
		/// <param name="definition"></param>
		private void AddDefaultCellCodes( TableCellData newCell, TableLayoutDefinition definition )
		{
			// Defaults are added per axis only when header processing left that axis without a
			// code.
			if ( !newCell.CellCodes.Any( code => code.Axis == Axis.Y ) )
			{
				AddDefaultRowsCellCode( definition, newCell );
			}
			if ( !newCell.CellCodes.Any( code => code.Axis == Axis.X ) )
			{
                AddDefaultColumnsCellCode( definition, newCell );
			}
		}

		/// <summary>
		/// Gets proper <see cref="CellCode"/> by givrn parameters.
		/// </summary>
		/// <returns>Cell code.</returns>
		/// <param name="axis">Axis.</param>
		/// <param name="cellCode">Cell code.</param>
		/// <param name="schema">Schema.</param>
		private CellCode GetCellCode( Axis axis, string cellCode, CellCodeSchema schema )
		{
			return _cellCodeFactory.GetCellCode( axis, cellCode, schema );
		}

		/// <summary>
		/// Add cell code to newCell based on newCell and table definition.
		/// </summary>
		/// <param name="definition">Definition</param>
		/// <param name="newCell">Cell</param>
		private void AddDefaultRowsCellCode( TableLayoutDefinition definition, TableCellData newCell )
		{
            // Same lookup as AddDefaultColumnsCellCode on the row axis; with RowOffset 3, grid row
            // 3 becomes row 1 and, without a helper code, 010.
            int index = ( newCell.Y - definition.RowOffset + 1 ); // one based index
            string cellCode = MissingTableCellCodesHelper.GetRowRCCode( definition.TableName, index );
            if ( !String.IsNullOrEmpty( cellCode ) )
            {
                newCell.CellCodes.Add( GetCellCode( Axis.Y, cellCode, CellCodeSchema.RC ) );
            }
            else
            {
                newCell.CellCodes.Add( GetDefaultCellCode( index, Axis.Y ) );
            }
		}

		/// <summary>
		/// Gets default cell code with given index.
		/// </summary>
		/// <returns>The cell code.</returns>
		/// <param name="index">Index.</param>
		/// <param name="axis">Axis.</param>
		private CellCode GetDefaultCellCode( int index, Axis axis )
		{
            // Pads the index to at least two digits and appends a zero: 4 gives 040, 12 gives 120.
            return _cellCodeFactory.GetCellCode( axis, $"{ ( index < 10 ? "0" : String.Empty ) }{ index }0", CellCodeSchema.RC );
		}

		/// <summary>
		/// Gets header cell count.
		/// </summary>
		/// <returns>The header cell count.</returns>
		/// <param name="list">List.</param>
		private int GetHeaderCellCount( IReadOnlyList<TableHeaderCellDefinition> list )
		{
			// Takes the largest EndIndex plus one, so cells ending at 1 and 4 give 5; an empty
			// list gives -1.
			return list.Any() ? Math.Max( -1, list.Max( item => item.EndIndex + 1 ) ) : -1;
		}

		/// <summary>
		/// Gets header cell definition.
		/// </summary>
		/// <returns>The header cell.</returns>
		/// <param name="index">Index.</param>
		/// <param name="headerDefinition">Definition.</param>
		private TableHeaderCellDefinition GetHeaderCell( int index, TableHeaderDefinition headerDefinition )
		{
			return GetHeaderCell( index, headerDefinition, false );
		}
        #region XML processing
        /// <summary>
        /// Gets table cell definition from given XML cell definition.
        /// </summary>
        /// <returns>The cell definition.</returns>
        /// <param name="cell">Cell.</param>
        /// <param name="xIndex">X index.</param>
        /// <param name="yIndex">Y index.</param>
        /// <param name="zIndex">Z index.</param>
        private TableCellDefinition ProcessCellDefinition( XElement cell, int xIndex, int yIndex, int zIndex )
		{
			// blocked is read with Boolean.Parse, which accepts only true or false in any case
			// with surrounding whitespace; any other value throws and aborts processing. cellCode
			// is trimmed and defaults to empty.
			return new TableCellDefinition()
			{
				X = xIndex,
				Y = yIndex,
				Z = zIndex,
				IsBlocked = cell.Attribute( "blocked" ) != null ? Boolean.Parse( cell.Attribute( "blocked" ).Value ) : false,
				CellCode = cell.Attribute( "cellCode" ) != null ? cell.Attribute( "cellCode" ).Value.Trim() : string.Empty
			};
		}

		/// <summary>
		/// Gets table header definition from xml header definition.
		/// </summary>
		/// <returns>The header definition.</returns>
		/// <param name="header">Header.</param>
		/// <param name="axis">Axis.</param>
		private TableHeaderDefinition ProcessHeaderDefinition( XElement header, Axis axis )
		{
			// Children are read in document order. Cell elements become full header cells, label
			// elements become bare cells carrying only the rollup flag, and other children are
			// ignored. Start indices are recalculated once every cell has been added.
			var returnValue = new TableHeaderDefinition();

			if ( header.Attribute( LabelAttributeName ) != null )
			{
				returnValue.Label = header.Attribute( LabelAttributeName ).Value;
			}

			header.Elements().ToList().ForEach( headerCell =>
			{
				if ( headerCell.Name == XNameHelper.GetXName( _tableModelNameSpace, CellElementName ) )
				{
					var cellHeader = ProcessHeaderCell( headerCell, axis );
					returnValue.AddHeaderCell( cellHeader );
				}
				if ( headerCell.Name == XNameHelper.GetXName( _tableModelNameSpace, LabelAttributeName ) )
				{ // ROLLUP (axis file is odd)
					var cellRollupHeader = new TableHeaderCellDefinition()
					{
						IsRollup = headerCell.Attribute( "rollup" ) != null ? Boolean.Parse( headerCell.Attribute( "rollup" ).Value ) : false
					};
					returnValue.AddHeaderCell( cellRollupHeader );
				}
			});

			returnValue.RecalculateStartIndices();
			return returnValue;
		}

		/// <summary>
		/// Gets table header cell definition from xml header cell data.
		/// </summary>
		/// <returns>The header cell.</returns>
		/// <param name="headerCell">Header cell.</param>
		/// <param name="axis">Axis.</param>
		private TableHeaderCellDefinition ProcessHeaderCell( XElement headerCell, Axis axis )
		{
			// span and rollup are optional, but present values that do not parse throw. Only
			// labels that are non-empty after trimming are added, though the untrimmed text is
			// stored. A label with the rc-code role is kept as a label and also sets the trimmed
			// cell code, and the last such label wins.
			var returnValue = new TableHeaderCellDefinition();

			var spanAttribute = headerCell.Attribute( "span" );
			if ( spanAttribute != null )
			{
				returnValue.Span = Int32.Parse( spanAttribute.Value );
			}
			var rollupAttribute = headerCell.Attribute( "rollup" );
			if ( rollupAttribute != null )
			{
				returnValue.IsRollup = Boolean.Parse( rollupAttribute.Value );
			}

			var labelTagName = XNameHelper.GetXName( _tableModelNameSpace, LabelAttributeName );

			var labels = headerCell.Elements( labelTagName ).ToList();
			labels.ForEach( label =>
			{
				var labelValue = label.Value.Trim();
				if ( !String.IsNullOrEmpty( labelValue ) )
				{ // process only if not empty label
					returnValue.AddLabel( label.Value );
				}

				if ( label.Attribute( RoleAttributeName ) != null
					&& label.Attribute( RoleAttributeName ).Value == "http://www.eurofiling.info/xbrl/role/rc-code" )
				{
					returnValue.CellCodeSchema = CellCodeSchema.RC;
					returnValue.CellCode = labelValue;
				}
			});

			var constraints = headerCell.Elements( XNameHelper.GetXName( _tableModelNameSpace, "constraint" ) ).ToList();
			constraints.ForEach( constraint =>
			{
				returnValue.AddConstraint( ProcessConstraint( constraint, axis ) );
			} );

			return returnValue;
		}

		/// <summary>
		/// Gets constraint definition from xml constraint.
		/// </summary>
		/// <returns>The constraint.</returns>
		/// <param name="constraint">Constraint.</param>
		/// <param name="axis">Axis.</param>
		private TableAxisConstraint ProcessConstraint( XElement constraint, Axis axis )
		{
			// The aspect and value children are required, and a missing one throws a
			// NullReferenceException. The optional label child supplies the last argument, which
			// is empty when the child is absent. Every constraint takes the axis of the header it
			// belongs to.
			XElement conceptRoleNode = constraint.Element( XNameHelper.GetXName( _tableModelNameSpace, LabelAttributeName ) );

			return new TableAxisConstraint(
				constraint.Element( XNameHelper.GetXName( _tableModelNameSpace, "aspect" ) ).Value,
				constraint.Element( XNameHelper.GetXName( _tableModelNameSpace, "value" ) ).Value,
				axis,
				false,
				conceptRoleNode?.Value ?? string.Empty
			);
		}
        #endregion
        #endregion Cells specification

        #endregion Private Methods

        #region Nested classes

        /// <summary>
        /// Settings holder; ShouldGenerateDataCellsForBlockedCells defaults to false, so blocked
        /// cells are skipped unless it is set.
        /// </summary>
        public sealed class TableLayoutProcessorSettings: ITableLayoutProcessorSettings
	    {
			public bool ShouldGenerateDataCellsForBlockedCells { get; set; }
	    }

		/// <summary>
		/// Type for arguments passed to TableLayoutDescriptionProceassing
		/// </summary>
		public interface ITableLayoutProcessorSettings
		{
			/// <summary>
			/// Read by ShouldGenerateDataCell when deciding whether blocked cell definitions still
			/// become data cells.
			/// </summary>
			bool ShouldGenerateDataCellsForBlockedCells { get; set; }
		}

		#endregion
	}
}
