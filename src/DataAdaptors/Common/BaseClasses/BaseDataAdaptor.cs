using Common;
using Common.Events;
using Common.Extensions;
using Data;
using Data.Events;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using DataAdaptors.Common.GenericDataConnection;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Contracts;
using EnsureThat;
using log4net;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace DataAdaptors.Common.BaseClasses
{
    /// <summary>
    /// Base class for the specific data adaptor classes to build upon.
    /// Contains fields and functionality that is common to most data adaptors.
    /// </summary>
    public abstract class BaseDataAdaptor
    {
        /// <summary>
        /// The logger is static but is assigned in every constructor call. The last adaptor built
        /// overwrites it for every subclass.
        /// </summary>
        protected static ILog Logger;
        protected readonly IDataService DataService;
        protected readonly IMappingService MappingService;
        protected readonly IValidationService ValidationService;
        protected readonly IRaSegmentHierarchyService SegmentHierarchyService;
        private readonly IRatDocumentsRepository _ratDocumentsRepository;
        private readonly IAnchorPositionService _anchorPositionService;

        #region Constructor
        public BaseDataAdaptor(
            IDataService dataService,
            IMappingService mappingService,
            IValidationService validationService,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRatDocumentsRepository ratDocumentsRepository,
            IAnchorPositionService anchorPositionService)
        {
            // GetType() gives the runtime subclass, so log entries carry the concrete adaptor's
            // name.
            Logger = LogManager.GetLogger(GetType());

            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(mappingService, "mappingService").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();
            Ensure.That(ratDocumentsRepository, "ratDocumentsRepository").IsNotNull();
            Ensure.That(anchorPositionService, "anchorPositionService").IsNotNull();
            this.DataService = dataService;
            this.MappingService = mappingService;
            this.ValidationService = validationService;
            this.SegmentHierarchyService = segmentHierarchyService;
            this._ratDocumentsRepository = ratDocumentsRepository;
            this._anchorPositionService = anchorPositionService;
        }
        #endregion

        #region Abstract
        public abstract DataAdaptorInfo GetInfo();

        #endregion

        #region Public

        /// <summary>
        /// Checks whether a connection is not used by this data adaptor
        /// </summary>
        /// <param name="document">The document</param>
        /// <param name="connection">The connection to check</param>
        /// <returns>Yes/No</returns>
        public bool CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            // Anchors with an empty configuration are skipped. With no configured anchors, All
            // returns true, so the connection counts as not in use.
            return document.TagAnchors.GetConfigurableAnchorsByAdaptorType(GetInfo().TypeName)
                .Where(t => t.Data.Configuration.IsNotEmpty())
                .All(t => GenericDataConnection.GenericDataConnection.GetConnectionId(t.Data) != connection.UniqueId);
        }

        /// <summary>
        /// Gets a messageItem object, then extracts any available info regarding the TRF or non TRF Document
        /// </summary>
        /// <param name="document">Document to check</param>
        /// <param name="message">The message of the messageItem</param>
        /// <returns>message with contextual data e.g. segment name, table name, position</returns>
        public MessageItem GetMessageItem(IRatDocument document, string message)
        {
            return GetMessageItem(document, null, message);
        }        

        /// <summary>
        /// Gets a messageItem object, then extracts any available info regarding the TRF or non TRF Document
        /// </summary>
        /// <param name="document">Document to check</param>
        /// <param name="anchor">Anchor of the processing</param>
        /// <param name="message">The message of the messageItem</param>
        /// <returns>message with contextual data e.g. segment name, table name, position</returns>
        public MessageItem GetMessageItem(IRatDocument document, ITagAnchor anchor, string message)
        {
            // The message starts out as informational validation with a local timestamp. Without
            // an anchor, AnchorID is empty and no context is added.
            var messageItem = new MessageItem
               {
                   Date = DateTime.Now,
                   AnchorID = anchor?.Id ?? string.Empty, 
                   Status = MessageItemStatusEnum.Information,
                   Category = MessageCategoryType.DataAdaptorRefresh,
                   Message = message
               };

            if (anchor == null)
            {
                return messageItem;
            }

            // DPM documents get table and cell context. All other documents get segment name and
            // position.
            if (document.IsDPMDocument)
            {
                FillFixedFormatProperties(messageItem, document, anchor);
            }
            else
            {
                FillFreeFormatProperties(messageItem, document, anchor);
            }

            return messageItem;
        }

        /// <summary>
        /// Returns the FullSegmentName for the tagAnchor, with an empty string being returned if the document is a TRF document or the tagAnchor is null
        /// </summary>
        /// <param name="documentId">The RatDocument GUID</param>
        /// <param name="tagAnchor">TagAnchor to find the FullSegmentName for</param>
        /// <returns>string of the FullSegmentName</returns>
        public string GetFullSegmentName(Guid documentId, ITagAnchor tagAnchor)
        {
            // An unknown document id or a null anchor gives an empty string rather than an
            // exception. DPM documents also always get an empty string.
            var document = this._ratDocumentsRepository.TryFind(documentId);
            if (tagAnchor != null && document != null && !document.IsDPMDocument)
            {
                return this.SegmentHierarchyService.Execute(new GetSegmentItemFullNameQuery(documentId, tagAnchor.DocumentSegmentId));
            }

            return string.Empty;
        }

        /// <summary>
        /// Raise an event to Send a RatNotification via the MessageManager
        /// </summary>
        /// <param name="messages">The list of messages to Send to the message Manager</param>
        public void SendMessages(IEnumerable<MessageItem> messages)
        {
            DomainEvents.Raise(new SendUserNotificationMessagesEvent(messages));
        }

        /// <summary>
        /// Raise an event to Send a RatNotification via the MessageManager
        /// </summary>
        /// <param name="message">The MessageItem to Send to the message Manager</param>
        protected void SendMessage(MessageItem message)
        {
            SendMessages(message.Yield());
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Fills data into MessageItem for TRF documents 
        /// </summary>
        /// <param name="messageItem"> Instance of the message tiem to be filled </param>
        /// <param name="document"> Document which contains the tagAnchor </param>
        /// <param name="anchor"> Anchor which is processed </param>
        /// <returns> message with contextual data e.g. table name, position</returns>
        private void FillFixedFormatProperties(MessageItem messageItem, IRatDocument document, ITagAnchor anchor)
        {
            // This assumes the anchor has a cell and the cell's table reference resolves.
            // Otherwise the member access below throws.
            var dataCell = document.TableCells.GetCellByAnchorRef(anchor.Id);
            var table = document.TableReferences.TryFindById(dataCell.TableReferenceId);
            // The short name is shown in brackets only when it is not blank. For example, code
            // "T1" and short name "Assets" give "T1(Assets)".
            messageItem.Table = string.IsNullOrWhiteSpace(table.ShortName)
                ? table.TableCode
                : table.TableCode + "(" + table.ShortName + ")";
            messageItem.Address = dataCell.Position;
        }

        /// <summary>
        /// Fills data into MessageItem for non TRF documents
        /// </summary>
        /// <param name="messageItem"> Instance of the message tiem to be filled </param>
        /// <param name="document"> Document which contains the tagAnchor </param>
        /// <param name="anchor"> Anchor which is processed </param>
        /// <returns> message with contextual data e.g. segment name, position</returns>
        private void FillFreeFormatProperties(MessageItem messageItem, IRatDocument document, ITagAnchor anchor)
        {
            messageItem.FullSegmentName = GetFullSegmentName(document, anchor);
            messageItem.Position = this._anchorPositionService.GetAnchorPositionDisplayString(document, anchor);
        }
        /// <summary>
        /// Unlike the public overload, this does no null or DPM checks. Callers pass a known
        /// document and a non-null anchor.
        /// </summary>
        private string GetFullSegmentName(IRatDocument document, ITagAnchor tagAnchor)
        {
            return this.SegmentHierarchyService.Execute(new GetSegmentItemFullNameQuery(document.Id, tagAnchor.DocumentSegmentId));
        }
        #endregion
    }
}
