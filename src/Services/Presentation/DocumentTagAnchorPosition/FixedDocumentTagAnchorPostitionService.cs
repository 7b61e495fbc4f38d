/*
 * Selects the table cells whose TagIdRef matches any of the given anchor ids in a table-based
 * document editor. The editor is either passed in directly or resolved lazily from the Unity
 * container; the InjectionConstructor attribute makes Unity use the container constructor.
 * Selection finds the first table holding a matching cell and makes it the selected table if it is
 * not already. It then passes the ids to that table's OnSelectCell. Both public methods do this
 * work synchronously and return a completed task, so locating adds nothing beyond selecting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Data.Interfaces;
using EnsureThat;
using Unity;
using Unity.Injection;

namespace Services.Presentation.DocumentTagAnchorPosition
{
   internal sealed class FixedDocumentTagAnchorPostitionService : IFixedDocumentTagAnchorPositionService
   {
      private readonly IUnityContainer _container;
      private ITablesDocumentEditor _tablesDocumentEditor;

      [InjectionConstructor]
      public FixedDocumentTagAnchorPostitionService(IUnityContainer container)
      {
         Ensure.That(container, nameof(container)).IsNotNull();

         _container = container;
      }

      public FixedDocumentTagAnchorPostitionService(ITablesDocumentEditor tablesDocumentEditor)
      {
         Ensure.That(tablesDocumentEditor, nameof(tablesDocumentEditor)).IsNotNull();

         _tablesDocumentEditor = tablesDocumentEditor;
      }

      public Task SelectAsync(IReadOnlyCollection<string> anchorIds)
      {
         SelectTagAnchor(anchorIds);

         return Task.FromResult(0);
      }

      public Task SelectAndLocateAsync(IReadOnlyCollection<string> anchorIds)
      {
         SelectTagAnchor(anchorIds);

         return Task.FromResult(0);
      }

      public Task SelectAndLocateAsync(string anchorId)
      {
         return SelectAndLocateAsync(new List<string> {anchorId});
      }

      private void SelectTagAnchor(IReadOnlyCollection<string> list)
      {
         // Resolving here rather than in the constructor delays getting the editor until the first
         // selection. After that the stored editor is reused.
         _tablesDocumentEditor = _tablesDocumentEditor ?? _container.Resolve<ITablesDocumentEditor>();
         var targetTable = GetTargetTable(list);
         // When no table has a matching cell, nothing changes, including the current table
         // selection.
         if (targetTable != null)
         {
            SelectTargetTable(targetTable);
            // SelectedTable is read after the previous step set it to the target table. The whole
            // id list is passed on, including ids that match nothing in this table.
            _tablesDocumentEditor.SelectedTable.OnSelectCell(list.ToList());
         }
      }

      private void SelectTargetTable(ITableEditor targetTable)
      {
         if (_tablesDocumentEditor.SelectedTable != targetTable)
            _tablesDocumentEditor.SelectedTable = targetTable;
      }

      /// <summary>
      /// When ids are spread over several tables, only the first such table in Tables order is
      /// chosen. Distinct does not change which table comes first.
      /// </summary>
      private ITableEditor GetTargetTable(IReadOnlyCollection<string> list)
      {
         return
            _tablesDocumentEditor
               .Tables
               .Where(table => table.Cells.Any(cell => list.Contains(cell.TagIdRef)))
               .Distinct()
               .FirstOrDefault();
      }
   }
}
