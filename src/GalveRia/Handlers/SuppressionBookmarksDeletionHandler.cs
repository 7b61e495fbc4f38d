/*
 * Before a marked command runs, records the names of suppression bookmarks attached to table
 * content touched by the current selections, then removes those bookmarks once the command has
 * run. The executing handler fills a shared list of names that the executed handler reads, so the
 * two events must arrive in that order for the same command. Both steps work on the current
 * sub-document of the current editor's document through UpdateCurrentSubDocument. Names are kept
 * rather than bookmark objects, and any name no longer found is skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Extensions;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Options;

namespace GalveRia.Handlers
{
    /// <summary>
    /// When a command marked as requiring the deletion of suppression bookmarks is completed,
    /// the suppression bookmarks for the tabular content in the selections are deleted.
    /// </summary>
    internal sealed class SuppressionBookmarksDeletionHandler : IHandles<CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent>,
                                                                IHandles<CommandThatRequiresSuppressionBookmarksDeletionExecutedEvent>
    {
        /// <summary>
        /// Shared by both handlers; it is reset at the start of each executing event, not after
        /// deletion, so it keeps the last run's names until the next command starts.
        /// </summary>
        private readonly IList<string> _bookmarkNamesToReposition = new List<string>();

        // Data members.
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;

        // Construction.
        public SuppressionBookmarksDeletionHandler(INewCurrentDocumentEditorService currentDocumentEditorService)
        {
            _currentDocumentEditorService = currentDocumentEditorService;
        }

        // IHandles<CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent> implementation.
        public void Handle(CommandThatRequiresSuppressionBookmarksDeletionExecutingEvent @event)
        {
            // Clearing first stops names from an earlier command from being processed again.
            _bookmarkNamesToReposition.Clear();

            var document = _currentDocumentEditorService.CurrentDocumentEditor.Document;
            document.UpdateCurrentSubDocument(sd =>
                                              {
                                                  // Tables that contain the end position of any
                                                  // selection, found through TryGetTableCell; a
                                                  // selection ending outside a table contributes
                                                  // nothing.
                                                  var tables =
                                                      document.Selections.Select(sr => sd.TryGetTableCell(sr.End.ToInt())?.Table)
                                                              .Where(t => t != null)
                                                              .ToHashSet();

                                                  // Within those tables, every cell whose start lies
                                                  // inside any selection, gathered into a set so a
                                                  // cell hit by several selections is counted once.
                                                  var cells = tables
                                                              .SelectMany(t => document.Selections.SelectMany(s => t.Rows.SelectMany(r => r.Cells)
                                                                                                                    .Where(c => s.Contains(c.Range.Start))))
                                                              .ToHashSet();

                                                  // Save the names of any suppression bookmarks associated with the tabular content in the selections.
                                                  _bookmarkNamesToReposition.AddRange(cells.SelectMany(c => sd.Bookmarks.Get(c.ContentRange))
                                                                                           .Where(b => b.IsSuppressionBookmark())
                                                                                           .Select(b => b.Name));

                                                  // Other tables covered by a selection range, minus
                                                  // those already handled cell by cell; for these the
                                                  // bookmarks over the whole table range are taken.
                                                  foreach (var t in document.Selections.SelectMany(s => sd.Tables.Get(s))
                                                                            .Except(tables)
                                                                            .Distinct())
                                                  {
                                                      // Only bookmarks for which IsSuppressionBookmark
                                                      // holds are recorded, by name.
                                                      _bookmarkNamesToReposition.AddRange(sd.Bookmarks.Get(t.Range)
                                                                                            .Where(b => b.IsSuppressionBookmark())
                                                                                            .Select(b => b.Name));
                                                  }
                                              });
        }

        /// <summary>
        /// Works only from the names recorded by the executing handler; the selection is not
        /// examined again.
        /// </summary>
        public void Handle(CommandThatRequiresSuppressionBookmarksDeletionExecutedEvent @event)
        {
            // Each name is looked up in the current sub-document and turned into an option, and
            // Choose drops names that find no bookmark. ToList materialises the result before any
            // removal, so the bookmark collection is not changed while it is being enumerated.
            _currentDocumentEditorService.CurrentDocumentEditor.Document.UpdateCurrentSubDocument(sd =>
                                                                                                  {
                                                                                                      // Delete the suppression bookmarks captured above - the content associated
                                                                                                      // with them has been deleted.
                                                                                                      foreach (var b in _bookmarkNamesToReposition.Select(bn => sd.Bookmarks[bn].ToOption())
                                                                                                                                                  .Choose()
                                                                                                                                                  .ToList())
                                                                                                      {
                                                                                                          sd.Bookmarks.Remove(b);
                                                                                                      }
                                                                                                  });
        }
    }
}
