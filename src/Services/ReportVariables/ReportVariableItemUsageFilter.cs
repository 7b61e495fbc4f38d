/*
 * Narrows a set of identified items to those that have at least one report variable in use by a
 * data adaptor of the current document. It resolves the document's adaptors once and keeps only
 * those able to check report-variable usage. It loads all report variables once, matches them to
 * each item by root item id, and asks the adaptors about each matching variable.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.ReportVariables;
using Data;
using EnsureThat;

using Services.Interfaces;

namespace Services.ReportVariables
{
	internal sealed class ReportVariableItemUsageFilter : IReportVariableItemUsageFilter
	{
		public ReportVariableItemUsageFilter(
			IDataService dataService, IReportVariableService reportVariableService,
			ICurrentDocumentService currentDocumentService)
		{
			Ensure.That(dataService, "dataService").IsNotNull();
			Ensure.That(reportVariableService, "reportVariableService").IsNotNull();
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();

			_dataService = dataService;
			_reportVariableService = reportVariableService;
			_currentDocumentService = currentDocumentService;
		}

		public IReadOnlyCollection<TItem> FilterItemsUsedInReportVariables<TItem>(IEnumerable<TItem> items)
			where TItem : IIdentity<string>
		{
			Ensure.That(items, "items").IsNotNull();

			var result = new List<TItem>();
			// Each available adaptor is resolved by its type name, and adaptors that cannot check
			// variable usage are dropped; if none remain, every item is filtered out.
			var dataAdaptors = _dataService
				.GetAvailableAdaptors(_currentDocumentService.CurrentDocument)
				.Select(da => _dataService.GetAdaptor(da.TypeName))
				.OfType<IRefreshReportVariablesDataAdaptor>()
				.ToList();
			var reportVariables = _reportVariableService
				.GetReportVariables(false)
				.ToList();
			foreach (var item in items)
			{
				// This is a deferred query over the cached list. An item with no matching
				// variables gets an empty sequence and is excluded, and input order is kept in the
				// result.
				var rvs = reportVariables.Where(v => v.RootItemID == item.Id);
				if (IsAnyVariableUsedInDataAdaptors(rvs, dataAdaptors))
				{
					result.Add(item);
				}
			}

			return result.ToReadOnly();
		}

		private bool IsAnyVariableUsedInDataAdaptors(
			IEnumerable<IReportVariable> reportVariables, IEnumerable<IRefreshReportVariablesDataAdaptor> dataAdaptors)
		{
			// Returns true as soon as one variable is reported used by one adaptor, and no later
			// pairs are checked.
			return reportVariables.Any(
				rv => dataAdaptors.Any(da => da.CheckReportVariableUsed(_currentDocumentService.CurrentDocument, rv)));
		}

		#region Fields

		private readonly IDataService _dataService;
		private readonly IReportVariableService _reportVariableService;
		private readonly ICurrentDocumentService _currentDocumentService;

		#endregion
	}
}
