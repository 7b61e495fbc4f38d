/*
 * Provides shared code for managers that point table cells at a data adaptor. A subclass passes
 * its cell-changing work as a delegate to ApplyAdaptorToTablesAsync. That method holds the main
 * busy token, suspends bulk change events on the menu view model, and runs the delegate plus the
 * anchor and cell saves on a background thread. It then resumes the events and, when a table is
 * selected, refreshes inline tag styles, the selected source connection and tag visuals. The table
 * editor view model is fetched from a provider on first use and cached.
 */
using Common;
using Common.Collections;
using Data;
using Data.Interfaces;
using EnsureThat;
using Common.Extensions;
using Services.Application.Contracts;
using Services.CalculationAdaptor;
using Services.Contracts.CurrentDocument;
using Services.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalveRia
{
	internal abstract class LinkManagerBase
	{
		private readonly ApplicationMenuViewModel _avm;
		private readonly Func<TablesDocumentEditorViewModel> _tdevmProvider;
		private TablesDocumentEditorViewModel _tdevmCache;
		/// <summary>
		/// The provider is invoked on the first access and its result is cached. If the provider
		/// returns null, it is invoked again on the next access.
		/// </summary>
		private TablesDocumentEditorViewModel TDEVM => _tdevmCache ?? (_tdevmCache = _tdevmProvider.Invoke());
		private readonly IBusyService _busyService;

		protected LinkManagerBase(ApplicationMenuViewModel avm, Func<TablesDocumentEditorViewModel> tdevmProvider, 
			ICurrentDocumentService currentDocumentService, IBusyService busyService)
		{
			Ensure.That(avm, nameof(avm)).IsNotNull();
			Ensure.That(tdevmProvider, nameof(tdevmProvider)).IsNotNull();
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

			_avm = avm;
			_tdevmProvider = tdevmProvider;
			_busyService = busyService;
			CurrentDocumentService = currentDocumentService;
		}

		protected ICurrentDocumentService CurrentDocumentService { get; }

		/// <summary>
		/// Bulk change events stay suspended while the delegate runs, so per-cell updates do not
		/// raise events one by one. Resume still runs if the delegate throws.
		/// </summary>
		protected async Task ApplyAdaptorToTablesAsync(Action applyToTables)
		{
			// The using block covers the post-save refresh as well, so the busy state lasts until
			// tag styles are updated.
			using (_busyService.GetBusyStateToken("MainBusyState", null))
			{
				_avm.SuspendBulkChangeEvents();
				try
				{
					// Clearing the selection, running the delegate and saving all happen off the
					// calling thread. SaveChanges runs after the delegate, so the Update calls a
					// subclass makes while processing cells are persisted once every table has
					// been handled.
					await Task.Run(() =>
					{
						TDEVM.ClearCellSelection();

						applyToTables();
						
						CurrentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
						CurrentDocumentService.CurrentDocument.TableCells.SaveChanges();
					});
				}
				finally
				{
					// In the finally block, events resume even when the background work throws.
					_avm.ResumeBulkChangeEvents();
				}
				
				if (TDEVM.SelectedTable == null)
				{
					// With no selected table, the style, connection and tag refresh is skipped;
					// events have already resumed.
					return;
				}
				
				var selectedTableCells = await RefreshCurrentTableStylesAsync();

				TryUpdateSourceConnection();
				RefreshTagsIfNeeded(selectedTableCells);
			}
		}

		/// <summary>
		/// This keeps the cells whose adaptor is not the calculation
		/// adaptor. If every cell is a calculation, the full input is returned rather than an empty
		/// set.
		/// </summary>
		protected IEnumerable<ITableDataCellItem> FilterCalculations(IReadOnlyCollection<ITableDataCellItem> cells)
		{
			var nonCalculationCells = cells.Where(c => c.Anchor.Data.AdaptorType != CalculationDataAdaptor.Info.TypeName)
				.ToList();
			
			// For example, with three cells of which two are calculations, the single remaining
			// cell is returned. If all three are calculations, the original three are returned. An
			// empty input comes back unchanged.
			if (!nonCalculationCells.Any())
			{
				return cells;
			}

			return nonCalculationCells;
		}
		
		private async Task<IReadOnlyCollection<string>> RefreshCurrentTableStylesAsync()
		{
			// Collects the TagIdRef of every cell in the selected table once, so the same set
			// feeds both the inline-tag update and the tag style refresh.
			var selectedTableCells = TDEVM.SelectedTable.Cells
				.Select(cell => cell.TagIdRef)
				.ToReadOnly();
						
			await Task.Run(()=>
			{
				// The inline-tag update also runs on a background thread.
				_avm.UpdateInlineTagsInternal(selectedTableCells, false, true);
			});

			return selectedTableCells;
		}

		private void TryUpdateSourceConnection()
		{
			if (!TDEVM.SourceConnectionsEnabled)
			{
				return;
			}
			
			// Reselects the connection recorded on the selected table's reference, which
			// SqlLinkManager sets for typed-row tables.
			TDEVM.SetSelectedSourceConnection(TDEVM.SelectedTable.Reference.ConnectionId);
		}

		private void RefreshTagsIfNeeded(IReadOnlyCollection<string> currentSelectedTableCells)
		{
			// Typed-dimensional tables skip the anchor-collection notification and the tag style
			// refresh.
			if (TDEVM.SelectedTable.Definition.IsTypedDimensional)
			{
				return;
			}
			
			_avm.RaiseAnchorCollectionChanged();
			_avm.RefreshTagVisualStylesInternal(currentSelectedTableCells);
		}
	}
}
