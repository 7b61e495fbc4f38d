/*
 * Lists the distinct table codes of a document whose tables hold some anchor with a formatted XBRL
 * value. Empty table ids are collected first, then the references are filtered against them, so a
 * code shared by several references appears if any one of them has data.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using FixedFormatTables.Contracts;

namespace FixedFormatTables.Services
{
	internal sealed class TableRetrieverService : ITableRetrieverService
	{
		#region ITableRetrieverService Members

		public IReadOnlyCollection<string> GetNonEmptyTableCodes(IRatDocument document)
		{
			var emptyTableIds = GetEmptyTableIds(document);

			return document.TableReferences.GetAllTableReferences()
				.Where(tableReference => !emptyTableIds.Contains(tableReference.ReferenceId))
				.Select(tableReference => tableReference.TableCode).Distinct().ToReadOnly();
		}

		private static ISet<string> GetEmptyTableIds(IRatDocument document)
		{
			var emptyTableIds = new HashSet<string>();

			foreach (var tableReference in document.TableReferences.GetAllTableReferences())
			{
				var anchors = document.TagAnchors.GetAnchorsByTableId(tableReference.ReferenceId);

				// All is true for no anchors, so a table without anchors counts as empty.
				if (anchors.All(IsEmptyAnchor))
				{
					emptyTableIds.Add(tableReference.ReferenceId);
				}
			}

			return emptyTableIds;
		}

		private static bool IsEmptyAnchor(ITagAnchor anchor)
		{
			return string.IsNullOrEmpty(anchor.Data.FormattedXbrlValue);
		}

		#endregion
	}
}
