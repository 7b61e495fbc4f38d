/*
 * Copies data adaptors, data connections and mapping-table columns from a user-chosen source
 * document into the open document. Execute asks for a path, starts the busy indicator, subscribes
 * to Progress and starts BeginDataAdaptorMigration on a background thread through delegate
 * BeginInvoke. EndDataAdaptorMigration is the completion callback: it unsubscribes and refreshes
 * the UI on the dispatcher. The background method pairs target anchors with source anchors and
 * asks the user to confirm. It then adds missing connections with their mappings, copies adaptor
 * data pair by pair, rewrites calculation rules and saves. Progress messages raised on the worker
 * reach the busy indicator through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using DataAdaptors.Common.Contracts;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Unity;
using Common;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Controls.TableEditor;
using Data;
using Data.Interfaces;
using GalveRia.MappingPane;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.CalculationAdaptor;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Interfaces;
using EnsureThat;

namespace GalveRia.Commands
{
   public class MigrateConnectionsAndMappingsCommand : Command
   {
      /// <summary>
      /// Matches BeginDataAdaptorMigration so that method can run asynchronously through
      /// BeginInvoke and EndInvoke; the result is the list of target anchor ids that were migrated.
      /// </summary>
      private delegate List<string> DataAdaptorMigrator(string path);

      private static readonly ILog Log = LogManager.GetLogger(typeof(MigrateConnectionsAndMappingsCommand));
      /// <summary>
      /// Minimum gap between two progress messages in either loop; the last item of a loop is
      /// always reported regardless.
      /// </summary>
      private const int ProgressReportMillisecondsDelay = 500;

      private readonly IUnityContainer _container;
      private readonly ApplicationMenuViewModel _avm;
      private readonly IMessageService _messageService;
      private readonly IRatDocumentService _documentService;
      private readonly IDataService _dataService;
      private readonly IPathSelectionService _pathSelectionService;
      private readonly IMappingService _mappingService;
      private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
      private readonly IDataConnectionsService _dataConnectionsService;
      private readonly ICurrentDocumentService _currentDocumentService;
      /// <summary>
      /// Execute subscribes before the worker starts and EndDataAdaptorMigration unsubscribes; it
      /// is raised on the worker thread, not the UI thread.
      /// </summary>
      private event EventHandler<ProgressEventArgs> Progress;

      public MigrateConnectionsAndMappingsCommand(IUnityContainer container, IMessageService messageService, ApplicationMenuViewModel avm, IRatDocumentService documentService, IMappingService mappingService, IDataService dataService, IDataConnectionsService dataConnectionsService, ICurrentDocumentService currentDocumentService, IPathSelectionService pathSelectionService, ICustomValidationRuleFactory customValidationRuleFactory)
      {
         Ensure.That(container, "container").IsNotNull();
         Ensure.That(avm, "avm").IsNotNull();
         Ensure.That(messageService, "messageService").IsNotNull();
         Ensure.That(documentService, "documentService").IsNotNull();
         Ensure.That(mappingService, "mappingService").IsNotNull();
         Ensure.That(dataService, "dataService").IsNotNull();
         Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
         Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
         Ensure.That(dataConnectionsService, "dataConnectionsService").IsNotNull();
         Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();

         _container = container;
         _avm = avm;
          _messageService = messageService;
          _documentService = documentService;
          _mappingService = mappingService;
          _dataService = dataService;
          _pathSelectionService = pathSelectionService;
          _customValidationRuleFactory = customValidationRuleFactory;
          _dataConnectionsService = dataConnectionsService;
          _currentDocumentService = currentDocumentService;
      }

      public override bool CanExecute(object parameter)
      {
         // The command is enabled only while the application is not closing and the current
         // document has both anchors and XBRL tags.
         return !_avm.IsInWindowClosingProcess && _currentDocumentService.CurrentDocument != null
               && !_currentDocumentService.CurrentDocument.TagAnchors.IsEmpty
               && !_currentDocumentService.CurrentDocument.XbrlTags.IsEmpty;
      }

      public override void Execute(object parameter)
      {
         var path = _pathSelectionService.TryGetOpenPath();
         // A null or empty path means no file was chosen, so nothing starts and no busy indicator
         // is shown.
         if (string.IsNullOrEmpty(path))
         {
            return;
         }
         Log.InfoFormat("Migrate data adaptors from {0}.", path);

         // The indicator stays up until EndDataAdaptorMigration ends it, whatever the outcome.
         _avm.StartUILevelBusyIndicator("Building list of items eligible for migration...", 100);
         // Subscribed before the worker starts so that its first progress message is not lost.
         Progress += MigrateConnectionsAndMappingsCommand_Progress;

         var dataAdaptorMigrator = new DataAdaptorMigrator(BeginDataAdaptorMigration);
         // Execute returns at once; EndDataAdaptorMigration is called when the worker finishes,
         // and no state object is passed.
         dataAdaptorMigrator.BeginInvoke(path, EndDataAdaptorMigration, null);
      }

      private void MigrateConnectionsAndMappingsCommand_Progress(object sender, ProgressEventArgs e)
      {
         UpdateProgress(e.Message);
      }

      /// <summary>
      /// Returns an empty list when the path is empty or the user declines; in both cases the
      /// current document has not been changed.
      /// </summary>
      private List<string> BeginDataAdaptorMigration(string path)
      {
         Thread.Sleep(1000);
         var anchorsToUpdate = new List<string>();
         if (string.IsNullOrEmpty(path))
         {
            return anchorsToUpdate;
         }

         _avm.StartUILevelBusyIndicator("Opening source file to migrate data adaptors...", 100);
         var sourceFile = _documentService.OpenExistingDocument(path, RatDocumentDataBundle.MigrateDataAdaptorsData);

         var dataAdaptorMigrationData = new List<DataAdaptorMigrationData>();
         var sourceFileConnectionIds = new List<string>();
         var matchedAnchorIds = new List<string>();
         // Captured once; its count is the denominator for analysis progress.
         IReadOnlyCollection<string> currentAnchorIds = _avm.CurrentDocument.TagAnchors.GetAllAnchorIds();
         var processedAnchors = 0;

         var stopWatch = new Stopwatch();
         // One stopwatch serves both loops and is restarted after each report, so messages come at
         // most about every 500 ms.
         stopWatch.Start();
         //1. Check which target anchors we need to connect, which source anchors are they linked to and which connections are they using
         //2. Find all connections that we will need to add to the target document (if the connection is used to create a data adaptor from the source document to the target document)
         foreach (var targetAnchorId in currentAnchorIds)
         {
            var anchorToFind = _avm.CurrentDocument.TagAnchors.Find(targetAnchorId);

            // Outside DPM documents an anchor needs a tag, because GetFromAnchors matches on its
            // first tag; DPM documents match on cell codes, so untagged anchors qualify too.
            if (anchorToFind.Tags.Any() || _avm.CurrentDocument.IsDPMDocument)
            {
               var sourceAnchors = GetFromAnchors(sourceFile, anchorToFind);
               var matchedAnchor = GetAnchor(sourceFile, _avm.CurrentDocument, targetAnchorId, sourceAnchors);
               if (matchedAnchor != null)
               {
                  dataAdaptorMigrationData.Add(new DataAdaptorMigrationData { From = matchedAnchor, To = anchorToFind });
                  // The same connection id can be collected many times; duplicates are removed
                  // after the loop.
                  if (matchedAnchor.Data.Configuration.ContainsKey("ConnectionId"))
                  {
                     sourceFileConnectionIds.Add(matchedAnchor.Data.Configuration["ConnectionId"]);
                  }
                  matchedAnchorIds.Add(anchorToFind.Id);
               }
            }
            processedAnchors++;
            if (stopWatch.ElapsedMilliseconds >= ProgressReportMillisecondsDelay || processedAnchors == currentAnchorIds.Count)
            {
               // Computed in decimal so the division does not truncate to zero; for example 1 of 3
               // anchors gives 0.333 × 100 = 33.3, which converts to 33.
               var progress = Convert.ToInt32((Convert.ToDecimal(processedAnchors) / Convert.ToDecimal(currentAnchorIds.Count)) * 100);
               OnProgress($"{processedAnchors.ToString("N0", CultureInfo.CurrentUICulture)} of {currentAnchorIds.Count.ToString("N0", CultureInfo.CurrentUICulture)} data objects analysed. ({progress.ToString("N0", CultureInfo.CurrentUICulture)}%)");
               stopWatch.Restart();
            }
         }

         // Only connections the current document lacks are imported. For example, source ids {A,
         // A, B} with local {B} leave {A}.
         sourceFileConnectionIds = sourceFileConnectionIds.Distinct().ToList();
         var localConnectionIds =
            _avm.CurrentDocument.Connections.Items.Select(conn => conn.UniqueId).ToList();

         sourceFileConnectionIds = sourceFileConnectionIds.Where(connId => !localConnectionIds.Contains(connId)).ToList();

         // Counts shown are unique missing connections, matched pairs and all target anchors;
         // declining leaves the document untouched.
         if (!GetFeedbackFromUserForMigration(sourceFileConnectionIds.Count, dataAdaptorMigrationData.Count, currentAnchorIds.Count))
         {
            return anchorsToUpdate;
         }

         //1. Migrate connections and mappings

         var connections = sourceFile.Connections.Items.Where(conn => sourceFileConnectionIds.Contains(conn.UniqueId)).ToList();

         // Kept so only the newly added connections are re-initialised at the end.
         var addedConnections = new List<IGenericDataConnection>();
         foreach (var importConn in connections)
         {
            // Name clashes are checked only against existing connections whose types this provider
            // supports.
            var connectionDataProvider = _dataService.GetConnectionProvider(importConn.ConnectionType);
            var existingConnections = _avm.CurrentDocument.Connections.Items.Where(conn =>
               connectionDataProvider.GetInfo().GetSupportedConnectionTypes().Contains(conn.ConnectionType)).ToList();

            IGenericDataConnection genericDataConnectionToAdd;
            // Names compare case-insensitively under the current culture.
            if (existingConnections.FirstOrDefault(conn => string.Equals(conn.Name, importConn.Name, StringComparison.CurrentCultureIgnoreCase)) == null)
            {
               genericDataConnectionToAdd = (IGenericDataConnection)importConn.Clone();
            }
            else
            {
               var importConnClone = (IGenericDataConnection) importConn.Clone();
               // Suffixes start at 2 and increase until free. For example, if "Sales" and "sales
               // (2)" exist, the import is named "Sales (3)".
               var count = 2;
               importConnClone.Name = $"{importConn.Name} ({count})";
               var existingConnection = existingConnections.FirstOrDefault(conn => string.Equals(conn.Name, importConnClone.Name, StringComparison.CurrentCultureIgnoreCase));
               while (existingConnection != null)
               {
                  ++count;
                  importConnClone.Name = $"{importConn.Name} ({count})";
                  existingConnection = existingConnections.FirstOrDefault(conn => string.Equals(conn.Name, importConnClone.Name, StringComparison.CurrentCultureIgnoreCase));
               }
               genericDataConnectionToAdd = importConnClone;
            }

            //Add connection
            _avm.CurrentDocument.Connections.Add(genericDataConnectionToAdd);
            addedConnections.Add(genericDataConnectionToAdd);
            // MigrateMappings finds source mapping columns by this connection's UniqueId, and its
            // column header uses the final name, suffix included.
            MigrateMappings(sourceFile, connectionDataProvider, genericDataConnectionToAdd);
         }

         //2. Migrate the anchors
         processedAnchors = 0;
         foreach (var dataAdaptorPair in dataAdaptorMigrationData)
         {
            // Notifications are suspended for the three copy steps below and resumed once they
            // finish.
            dataAdaptorPair.To.Data.DisableNotifications();
            dataAdaptorPair.To.Data.CopyDataFrom(dataAdaptorPair.From.Data);
            dataAdaptorPair.To.Data.CopyAdaptorDataFrom(dataAdaptorPair.From.Data);
            // Must follow the two copies: it rewrites the Calculation entry of the target
            // configuration, which the copies would otherwise overwrite.
            ModifyCalculationDataAdaptor(dataAdaptorPair.To, dataAdaptorPair.From, sourceFile);
            dataAdaptorPair.To.Data.EnableNotifications();

            processedAnchors++;
            // Same throttling as the analysis loop; the stopwatch carries over from it.
            if (stopWatch.ElapsedMilliseconds >= ProgressReportMillisecondsDelay || processedAnchors == dataAdaptorMigrationData.Count)
            {
               var progress = Convert.ToInt32((Convert.ToDecimal(processedAnchors) / Convert.ToDecimal(dataAdaptorMigrationData.Count)) * 100);
               OnProgress($"{processedAnchors.ToString("N0", CultureInfo.CurrentUICulture)} of {dataAdaptorMigrationData.Count.ToString("N0", CultureInfo.CurrentUICulture)} data objects migrated. ({progress.ToString("N0", CultureInfo.CurrentUICulture)}%)");
               stopWatch.Restart();
            }

            // Updates are buffered per anchor and table cell and written once by the SaveChanges
            // calls after the loop.
            _avm.CurrentDocument.TagAnchors.Update(dataAdaptorPair.To);
            var tableCellItem = _avm.CurrentDocument.TableCells.GetCellByAnchorRef(dataAdaptorPair.To.Id);
            _avm.CurrentDocument.TableCells.Update(tableCellItem);
         }

         _currentDocumentService.CurrentDocument.TagAnchors.SaveChanges();
         _currentDocumentService.CurrentDocument.TableCells.SaveChanges();
         // The document is marked dirty only when a connection or an anchor was actually migrated.
         if (sourceFileConnectionIds.Any() || dataAdaptorMigrationData.Any())
         {
            _currentDocumentService.CurrentDocument.MakeDirty();
         }

         InitializeConnections(addedConnections);

         // These ids are passed on by EndDataAdaptorMigration to refresh inline tags and their
         // styles.
         anchorsToUpdate.AddRange(matchedAnchorIds);
         return anchorsToUpdate;
      }

      /// <summary>
      /// Get the source anchors equivalent to the target anchor: by its tag, or by its row/column code and table code in a DPM document.
      /// </summary>
      /// <returns> The matching anchors; empty if no match is found.</returns>
      private IReadOnlyCollection<ITagAnchor> GetFromAnchors(IRatDocument sourceFile, ITagAnchor toAnchor)
      {
         // Relies on the anchor having at least one tag, which the caller checks for non-DPM
         // documents.
         if (!_currentDocumentService.CurrentDocument.IsDPMDocument)
         {
            return sourceFile.GetAnchorsByTag(_currentDocumentService.CurrentDocument.XbrlTags.Find(toAnchor.Tags.First()));
         }
         // In DPM documents the target cell's row/column code and its table's code locate the
         // source cell.
         return GetCellByRCCode(sourceFile, TryGetRcCode(toAnchor.Id), GetTableCode(toAnchor.TableReferenceId));
      }

      private string GetTableCode(string tableId)
      {
         return _currentDocumentService.CurrentDocument.TableReferences.TryFindById(tableId).TableCode;
      }

      private IReadOnlyCollection<ITagAnchor> GetCellByRCCode(ITablesContainer sourceFile, string rcCode, string tableCode)
      {
         // Two-level lookup, table code then row/column code; yields one anchor at most, or an
         // empty collection when either key is missing.
         if (!sourceFile.TableCellReferenceCache.TryGetValue(tableCode, out var cellsByRC))
         {
            return Enumerable.Empty<ITagAnchor>().ToReadOnly();
         }

         if (!cellsByRC.TryGetValue(rcCode, out var anchor))
         {
            return Enumerable.Empty<ITagAnchor>().ToReadOnly();
         }

         return (anchor.Yield()).ToReadOnly();
      }

      private string TryGetRcCode(string anchorId)
      {
         // Null when no table cell refers to this anchor.
         return _currentDocumentService.CurrentDocument.TableCells.GetCellByAnchorRef(anchorId)?.CellReferenceCode;
      }

      /// <summary>
      /// For each source mapping table with a column whose id is this connection's UniqueId, adds a
      /// matching column to the current document. It then copies, for every source root value, that
      /// column's cell. A root value already in the target gets its cell set; otherwise the root
      /// value and its cell are added.
      /// </summary>
      private void MigrateMappings(IRatDocument sourceFile, IConnectionProvider provider, IGenericDataConnection connectionToAdd)
      {
         var hasMigratedMappings = false;
         foreach (var mappingTable in sourceFile.MappingTables.Items)
         {
            var columnInQuestion = mappingTable.Columns.FirstOrDefault(column => column.UniqueId == connectionToAdd.UniqueId);
            if (columnInQuestion != null)
            {
               _mappingService.AddMappingTableColumn(mappingTable.Type, connectionToAdd.UniqueId, $"{provider.GetInfo().MappingColumnHeaderPrefix} {connectionToAdd.Name}");
               var mappedValuesOfRootColumn = mappingTable.RootData.Select(val => val.MappedValue).ToList();
               foreach (var mappedValueInQuestion in mappedValuesOfRootColumn)
               {
                  // An empty result means the target table has no root entry with this value yet.
                  var rootColumnMappedValue = _mappingService.GetMappedValueUniqueIdOfRootColumn(mappingTable.Type, mappedValueInQuestion);
                  if (!string.IsNullOrEmpty(rootColumnMappedValue))
                  {
                     // First() throws if the target table holds no entry for this root entry under
                     // the new column.
                     _mappingService.GetMappingTable(mappingTable.Type).MappedData.Where(dat => dat.RootColumnEntryId == rootColumnMappedValue && dat.ColumnId == connectionToAdd.UniqueId).First().MappedValue =
                        GetMappedValue(connectionToAdd, mappingTable, mappedValueInQuestion);
                  }
                  else
                  {
                     var mappedValueId = _mappingService.AddMappedValueToRootColumn(mappedValueInQuestion, mappingTable.Type);
                     _mappingService.AddMappedData(connectionToAdd.UniqueId, mappedValueId, GetMappedValue(connectionToAdd, mappingTable, mappedValueInQuestion), mappingTable.Type);
                  }
               }
               hasMigratedMappings = true;
            }
         }

         if (hasMigratedMappings)
         {
            // Runs on the UI thread: reveals the mapping panel if hidden and reloads its tables,
            // once per connection that had any mappings.
            Dispatcher.Invoke(() =>
            {
               if (_avm.MappingPanelHidden)
               {
                  _avm.MappingPanelHidden = false;
               }

               _container.Resolve<MappingPaneViewModel>().LoadTables();
            });
         }
      }

      private static string GetMappedValue(IGenericDataConnection connectionToAdd, MappingTable mappingTable, string rootMappedVal)
      {
         // If several root entries share the value, the first one's id is used.
         var rootIDFromSource = mappingTable.RootData.Where(dat => dat.MappedValue == rootMappedVal).Select(dat => dat.UniqueId).FirstOrDefault();
         // Takes the source cell at that root entry and this connection's column; First() throws
         // if there is none.
         return mappingTable.MappedData.Where(dat => dat.RootColumnEntryId == rootIDFromSource && dat.ColumnId == connectionToAdd.UniqueId).Select(dat => dat.MappedValue).First();
      }

      /// <summary>
      /// Picks the source anchor for a target anchor: null with no candidates, the first candidate
      /// when the target is in no table, otherwise the first candidate with the same table code.
      /// For example, a target in table "T1" with candidates in "T2" and "T1" gets the second.
      /// </summary>
      private ITagAnchor GetAnchor(IRatDocument sourceFile, IRatDocument currentDocument, string toAnchorId, IReadOnlyCollection<ITagAnchor> fromAnchors)
      {
         //Anchors to match does not exist
         if (!fromAnchors.Any())
         {
            return null;
         }

         var toAnchorTableCode = currentDocument.GetTableCodeForAnchorId(toAnchorId);
         //If target anchor is not a matrix return the first one.
         if (string.IsNullOrEmpty(toAnchorTableCode))
         {
            return fromAnchors.First();
         }

         //If target anchor is a matrix return the one where the table codes match
         return fromAnchors.FirstOrDefault(a => sourceFile.GetTableCodeForAnchorId(a.Id) == toAnchorTableCode);
      }

      /// <summary>
      /// Only calculation adaptors are changed. The rule XML from the source configuration is
      /// parsed, and each referenced source anchor is mapped to a target anchor with the same tag.
      /// Those ids are replaced in the rule's anchor list and expression, and the result is written
      /// to the target configuration. Referenced anchors without a tag or a match keep their source
      /// id.
      /// </summary>
      private void ModifyCalculationDataAdaptor(ITagAnchor toObject, ITagAnchor fromObject, IRatDocument sourceFile)
      {
         if (fromObject.Data.AdaptorType != typeof(CalculationDataAdaptor).ToString())
            return;

         var customValidationRuleViewModel = _customValidationRuleFactory.FromXml(fromObject.Data.Configuration["Calculation"]);
         var customValidationRuleAnchors = customValidationRuleViewModel.AnchorIds.ToList();

         var anchorMappings = new Dictionary<string, string>();

         foreach (var customValidationRuleAnchorId in customValidationRuleAnchors)
         {
            var sourceRuleAnchor = sourceFile.TagAnchors.TryFind(customValidationRuleAnchorId);
            if (sourceRuleAnchor != null && sourceRuleAnchor.Tags.Any())
            {
               var xbrlTag = sourceFile.XbrlTags.Find(sourceRuleAnchor.Tags.First());
               var matchingAnchorsInTarget = _avm.CurrentDocument.GetAnchorsByTag(xbrlTag);

               // The documents are passed in swapped order because here the id belongs to the
               // source document and the candidates to the current one.
               var firstAnchor = GetAnchor(_avm.CurrentDocument, sourceFile, customValidationRuleAnchorId, matchingAnchorsInTarget);
               if (firstAnchor != null)
               {
                  anchorMappings.Add(customValidationRuleAnchorId, firstAnchor.Id);
               }
            }
         }

         foreach (var anchorMapping in anchorMappings)
         {
            //Update expression
            customValidationRuleViewModel.AnchorIds.Remove(anchorMapping.Key);
            customValidationRuleViewModel.AnchorIds.Add(anchorMapping.Value);

            // Plain text replacement of every occurrence. For example, with a1 mapped to b7, "a1 +
            // a2" becomes "b7 + a2".
            customValidationRuleViewModel.InvariantExpression = customValidationRuleViewModel.InvariantExpression.Replace(anchorMapping.Key, anchorMapping.Value);
         }

         toObject.Data.Configuration["Calculation"] = _customValidationRuleFactory.ToXml(customValidationRuleViewModel).ToString();
      }

      private void OnProgress(string message)
      {
         Progress.Raise(this, new ProgressEventArgs { Message = message });
      }

      /// <summary>
      /// Runs when the worker finishes. EndInvoke rethrows any exception from the worker; it is
      /// logged and an empty list used, so the UI is still refreshed and the busy indicator ended.
      /// </summary>
      private void EndDataAdaptorMigration(IAsyncResult result)
      {
         var del = (DataAdaptorMigrator)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate;
         List<string> anchorsToUpdate;
         try
         {
            anchorsToUpdate = del.EndInvoke(result);
         }
         catch (Exception ex)
         {
            Log.Error("Migration of data adaptors failed.", ex);
            anchorsToUpdate = new List<string>();
         }

         // Removed here so a later Execute does not leave two handlers subscribed.
         Progress -= MigrateConnectionsAndMappingsCommand_Progress;

         // The refresh runs on the UI thread and also runs after a cancel or a failure, with an
         // empty list.
         Dispatcher.Invoke(() =>
         {
            _avm.ForceUpdateDataTags();
            _avm.RaiseAnchorCollectionChanged();
            _avm.UpdateInlineTags(anchorsToUpdate);
            _avm.RefreshTagVisualStylesInternal(anchorsToUpdate);
            _avm.EndUILevelBusyIndicator();
            DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.Preview));
         });
      }

      private void UpdateProgress(string message)
      {
         // Invoke blocks the worker until the UI thread has shown the new text, which it does by
         // restarting the busy indicator with it.
         Dispatcher.Invoke(() =>
         {
            _avm.StartUILevelBusyIndicator(message, 100);
         });
      }

      private bool GetFeedbackFromUserForMigration(int noOfConnections, int noOfMatchedTags, int totalNoOfTags)
      {
         // A zero total divides by 1 instead of throwing. For example, 45 of 60 matched gives 75%.
         var percentage = Convert.ToInt32((Convert.ToDecimal(noOfMatchedTags) / (totalNoOfTags != 0 ? Convert.ToDecimal(totalNoOfTags) : 1)) * 100);
         var message =
            $"{noOfMatchedTags.ToString("N0", CultureInfo.CurrentUICulture)} of {totalNoOfTags.ToString("N0", CultureInfo.CurrentUICulture)} data object(s) ({percentage.ToString("N0", CultureInfo.CurrentUICulture)}%) and " +
            $"{noOfConnections.ToString("N0", CultureInfo.CurrentUICulture)} associated connection(s) are eligible for migration.\n\nDo you want to proceed and replace the data adaptors for the matched data objects?";
         // Only a Yes answer continues; any other result cancels the migration.
         return (_messageService.ShowQuestion(message, GalveRia.Properties.Resources.MigrateConnectionsAndMappingsCommandMessageBoxDialogCaption) == MessageBoxResult.Yes);
      }

      /// <summary>
      ///   Re-initializes the added connections in the current document.
      /// </summary>
      /// <param name="addedConnections"> The added connections. </param>
      private void InitializeConnections(IEnumerable<IGenericDataConnection> addedConnections)
      {
         // Only the connections added by this run are re-initialised, by UniqueId.
         _dataConnectionsService.ReInitializeConnections(_currentDocumentService.CurrentDocument, addedConnections.Select(c => c.UniqueId));
      }
   }
}
