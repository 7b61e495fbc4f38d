using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

using EnsureThat;

using log4net;

using Unity;

using Common;
using Common.ViewModelInfrastructure;
using Data;
using Data.Extensions;
using Data.Interfaces;
using Services;
using Services.Contracts.MessagePanel;
using Services.Contracts.Tagging;

namespace GalveRia.Commands
{
    /// <summary>
    /// Defines the Find Unmapped Data Objects command.
    /// </summary>
    public class FindUnMappedDataObjectsCommand : Command
    {
        /// <summary>
        /// Lists every manually entered data value as an attention-required message, or a single OK
        /// message when there are none.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(FindUnMappedDataObjectsCommand));

        private readonly IUnityContainer _container;
        private readonly ApplicationMenuViewModel _avm;
        private readonly TablesDocumentEditorViewModel _tdevm;
        private readonly IAnchorPositionService _anchorPositionService;

        /// <summary>
        /// Method to create  a Data Object Processing Delegate.
        /// </summary>
        private delegate void DataObjectProcessor();

        /// <summary>
        /// Initialises a new instance of the FindUnMappedDataObjectCommand class.
        /// </summary>
        /// <param name="avm">The application menu view model.</param>
        /// <param name="tdevm">The tables document editor view model.</param>
        /// <param name="container">The unity container.</param>
        /// <param name="anchorPositionService">A service that gets the anchor position.</param>
        public FindUnMappedDataObjectsCommand(IUnityContainer container,
            ApplicationMenuViewModel avm,
            TablesDocumentEditorViewModel tdevm,
            IAnchorPositionService anchorPositionService)
        {
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(tdevm, nameof(tdevm)).IsNotNull();
            Ensure.That(anchorPositionService, nameof(anchorPositionService)).IsNotNull();

            _container = container;
            _avm = avm;
            _tdevm = tdevm;
            _anchorPositionService = anchorPositionService;
        }

        /// <summary>
        /// Determines if the command can execute with the current inputs and the current 
        /// state of the program.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            var ratDocument = this._avm.CurrentDocument;

            return (ratDocument != null
                && !this._avm.IsInWindowClosingProcess
                && (!ratDocument.IsDPMDocument || this._tdevm.Tables.Any()));
        }

        /// <summary>
        /// Execute finding unmapped data objects.
        /// </summary>
        /// <param name="parameter">Given parameter.</param>
        public override void Execute(object parameter)
        {
            // The work runs on a thread-pool thread through the delegate's BeginInvoke, so the UI
            // stays responsive. EndDataObjectProcessing runs on that worker once the work
            // finishes.
            var dataProcessDelegates = new DataObjectProcessor(this.BeginDataObjectProcessing);
            dataProcessDelegates.BeginInvoke(this.EndDataObjectProcessing, null);
        }

        /// <summary>
        /// Begin data object processing.
        /// </summary>
        private void BeginDataObjectProcessing()
        {
            // The pause gives the UI thread time to show the busy indicator before the scan
            // starts.
            Thread.Sleep(500); //To enable busy indicator to appear before starting
            var messagePanel = this._container.Resolve<IMessagePanel>();

            // The last argument is passed as 100. Its meaning is defined by
            // StartUILevelBusyIndicator.
            this._avm.StartUILevelBusyIndicator(GalveRia.Properties.Resources.FindUnMappedDataObjectsCommandBusyMessage, 100);
            Log.InfoFormat("Finding Unmapped Data Objects");
            this._avm.SetFocusCommand.Execute("MessagesPane");

            IReadOnlyCollection<ITagAnchor> manualAnchors;
            IReadOnlyCollection<ITableDataCellItem> manualTabAnchors;
            var messages = new List<MessageItem>();
            bool manualFound;

            //Cater for dpm report tables
            if (this._avm.CurrentDocument.IsDPMDocument)
            {
                //This gets distinct cells with different ids even if they are the same cell. Ids are either from DB or new tags.
                manualTabAnchors = this._avm.CurrentDocument.TableCells.GetCellsByAdaptorType(typeof(ManualDataAdaptor).ToString()).ToList();

                //Cater for repeated tables, such that a message is generated for each table
                foreach (var tableRefKey in manualTabAnchors.GroupBy(tab =>tab.TableReferenceId).ToList())
                {
                    // When the table reference cannot be found, the message carries an empty table
                    // name instead of failing.
                    var tableId = string.Empty;
                    var table = this._avm.CurrentDocument.TableReferences.TryFindById(tableRefKey.Key);

                    if (table != null)
                    {
                        tableId = table.GetTableName();
                    }
                    
                    // This re-filters the whole list on each group. The group itself already holds
                    // exactly these cells, so the cost is quadratic in the number of manual cells.
                    foreach (var manualItem in manualTabAnchors.Where(db=>db.TableReferenceId == tableRefKey.Key).ToList())
                    {
                        messages.Add(new MessageItem
                        {
                            AnchorID = manualItem.Anchor.Id,
                            Status = MessageItemStatusEnum.Warning,
                            Category = MessageCategoryType.DataObjectMappingCheck,
                            Date = DateTime.Now,
                            Address = manualItem.Position,
                            Table = tableId,
                            Message = GalveRia.Properties.Resources.FindUnMappedDataObjectsCommandManualDataObjectsMessage
                        });
                    }
                }

                // Both branches add the collected messages. An empty list is still passed when
                // nothing was found.
                messagePanel.AddMessages(messages);
                manualFound = manualTabAnchors.Any();
            }
            else
            {
                //Find all manual anchors
                var tagIds = this._avm.CurrentDocument.TagAnchors.GetAllAnchorIds();
                manualAnchors = this._avm.CurrentDocument.TagAnchors.GetAnchorsByAdaptorType(typeof(ManualDataAdaptor).ToString(), tagIds);

                foreach (var manualItem in manualAnchors)
                {
                    messages.Add(new MessageItem
                    {
                        AnchorID = manualItem.Id,
                        Position = this._anchorPositionService.GetAnchorPositionDisplayString(this._avm.CurrentDocument, manualItem),
                        Status = MessageItemStatusEnum.Warning,
                        Category = MessageCategoryType.DataObjectMappingCheck,
                        Date = DateTime.Now,
                        Message = GalveRia.Properties.Resources.FindUnMappedDataObjectsCommandManualDataObjectsMessage
                    });
                }

                messagePanel.AddMessages(messages);
                manualFound = manualAnchors.Any();
            }

            // The OK message is added only when neither branch found a manual item, so it never
            // appears alongside attention messages.
            if (manualFound)
            {
                return;
            }

            messagePanel.AddMessages(new List<MessageItem>
            {
                new MessageItem
                {
                    Status = MessageItemStatusEnum.Information,
                    Category = MessageCategoryType.DataObjectMappingCheck,
                    Date = DateTime.Now,
                    Message = GalveRia.Properties.Resources.FindUnMappedDataObjectsCommandNoDataObjectsFoundMessage
                }
            });
        }

        /// <summary>
        /// End data object processing.
        /// </summary>
        /// <param name="result">Given asynchronous result.</param>
        private void EndDataObjectProcessing(IAsyncResult result)
        {
            try
            {
                ((DataObjectProcessor)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
            }
            catch (Exception ex)
            {
                Log.Error("Finding Unmapped Data Objects failed", ex);
            }

            // This callback runs on the worker thread, so the busy indicator and focus change are
            // marshalled to the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                this._avm.EndUILevelBusyIndicator();
                this._avm.SetFocusCommand.Execute("MessagesPane");
            }, DispatcherPriority.Send);
        }
    }
}
