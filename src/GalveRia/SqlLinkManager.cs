/*
 * Links tables of the current document to a SQL connection through the base class's background
 * apply flow. For typed-row tables, only the table reference's connection id changes. In every
 * other table, each cell that is neither a calculation nor already on this connection takes
 * adaptor data copied from one SQL data object, an empty value, a scale update and the connection
 * id, and is then written back to the current document's collections.
 */
using Common;
using DataAdaptors.Common.Contracts;
using Sql.Models;
using DevExpress.Xpf.Core.Native.SplashScreen;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.CurrentDocument;
using Tagging.Contracts;
using Tagging.Contracts.Scales;
using Services;
using Services.CalculationAdaptor;
using Data;
using Data.Interfaces;
using Services.Application.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace GalveRia
{
	internal sealed class SqlLinkManager : LinkManagerBase, ISqlLinkManager
	{
		/// <summary>
		/// This key in a cell's adaptor configuration is used both to test for an existing link and
		/// to set a new one.
		/// </summary>
		private const string ConnectionIdKey = "ConnectionId";

		private readonly IDataService _dataService;
		private readonly IDataObjectScalesService _dataObjectScalesService;

		public SqlLinkManager(ApplicationMenuViewModel avm, Func<TablesDocumentEditorViewModel> tdevmProvider, ICurrentDocumentService currentDocumentService,
			IDataService dataService, IDataObjectScalesService dataObjectScalesService, IBusyService busyService)
			: base(avm, tdevmProvider, currentDocumentService, busyService)
		{
			Ensure.That(dataService, nameof(dataService)).IsNotNull();
			Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();
			
			_dataService = dataService;
			_dataObjectScalesService = dataObjectScalesService;
		}

		public async Task ApplySqlAdaptorToTablesAsync(IEnumerable<ITableEditor> tables, 
			IGenericDataConnection sqlConnection)
		{
			await ApplyAdaptorToTablesAsync(() => ProcessCells(tables, sqlConnection));
		}
		
		private void ProcessCells(IEnumerable<ITableEditor> tables, IGenericDataConnection sqlConnection)
		{
			// One data object is fetched per call, with a null first argument and the SQL adaptor
			// type, and serves as the copy source for every fixed-table cell.
			IGenericDataObject sqlDataObject = CreateDummySqlDataObject();

			foreach (var table in tables)
			{
				if (table.Definition.IsTypedRows)
				{
					ApplyToVariableRowTable(table, sqlConnection);
				}
				else
				{
					ApplyToFixedTable(sqlConnection, table, sqlDataObject);
				}
			}
		}
		
		private IGenericDataObject CreateDummySqlDataObject() => _dataService.GetDataObject(null, SqlDataAdaptor.Info.TypeName);

		private static void ApplyToVariableRowTable(ITableEditor table, IGenericDataConnection sqlConnection)
		{
			// Only the table reference is relinked; the cells of a typed-row table are not
			// touched.
			table.Reference.ConnectionId = sqlConnection.UniqueId;
		}

		private void ApplyToFixedTable(IGenericDataConnection sqlConnection, ITableEditor table,
			IGenericDataObject sqlDataObject)
		{
			foreach (ITableDataCellItem cell in table.Cells)
			{
				// Calculation cells keep their adaptor, and cells already on this connection are
				// left alone so their values are not cleared. For example, a cell whose
				// ConnectionId equals sqlConnection.UniqueId is skipped, while a cell with a
				// different id or no such key is relinked.
				if (IsUsingCalculation(cell) || IsUsingConnection(cell, sqlConnection))
				{
					continue;
				}

				cell.Anchor.Data.CopyAdaptorDataFrom(sqlDataObject);
				// Clears the value left by the previous adaptor once the SQL adaptor data is in
				// place.
				cell.Anchor.Data.Value = string.Empty;

				// The scale is updated after the copy because it is chosen by the adaptor type the
				// cell now carries.
				_dataObjectScalesService.UpdateDataObjectScaleByAdaptorType(cell.Anchor.Data, cell.Anchor);
				// Set after the copy, so the cell ends up holding this connection's id.
				SetConnectionId(cell.Anchor.Data, sqlConnection);

				// Only records the changes; the base class calls SaveChanges once the delegate
				// finishes.
				CurrentDocumentService.CurrentDocument.TagAnchors.Update(cell.Anchor);
				CurrentDocumentService.CurrentDocument.TableCells.Update(cell);
			}
		}

		/// <summary>
		/// Compares against the full type name of CalculationDataAdaptor.
		/// </summary>
		private static bool IsUsingCalculation(ITableDataCellItem cell) =>
			cell.Anchor.Data.AdaptorType == typeof(CalculationDataAdaptor).FullName;

		private static bool IsUsingConnection(ITableDataCellItem cell, IGenericDataConnection connection) =>
			cell.Anchor.Data.Configuration.TryGetValue(ConnectionIdKey, out string cellConnectionId) &&
			cellConnectionId == connection.UniqueId;

		/// <summary>
		/// The indexer adds the key or overwrites any earlier connection id.
		/// </summary>
		private static void SetConnectionId(IGenericDataObject dataObject, IGenericDataConnection connection) =>
			dataObject.Configuration[ConnectionIdKey] = connection.UniqueId;
	}
}
