/*
 * Base for commands that generate a custom validation rule from the editor selection. Execution
 * checks for a full licence, gathers the numeric tagged items under the selections, and records
 * whether any selection starts outside a table cell. The subclass then decides whether that is
 * enough: if so, it shows its dialog; otherwise ErrorMessage is shown as an error. The command is
 * enabled only while a current document exists.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Extensions;
using GalveRia.Properties;
using DevExpress.XtraRichEdit.API.Native;
using Prism.Logging;
using Data;
using Data.Enums;
using Services.Application.Contracts.MessageService;
using Services.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;

namespace GalveRia.Commands
{
    internal abstract class AutoGenerateCustomRuleCommandBase : AsyncRelayCommand
    {
        private readonly ILicensingService _licenseService;
        private readonly IMessageService _messageService;
        private readonly IValidationService _validationService;
        protected readonly INewCurrentDocumentEditorService CurrentDocumentEditorService;
        protected readonly ICurrentDocumentService CurrentDocumentService;
        protected readonly ILoggerFacade Logger;

        /// <summary>
        /// Filled by FillSelectionInfo; it keeps its earlier value when there are no selections.
        /// </summary>
        protected IReadOnlyCollection<ITagAnchor> SelectedMonetaryDataObjects;

        /// <summary>
        /// True when any selection starts outside a table cell; it is reset to false before each
        /// fill.
        /// </summary>
        protected bool DoesSelectionSpanMultipleParagraphs;

        protected abstract string ErrorMessage { get; }

        protected AutoGenerateCustomRuleCommandBase(ILicensingService licenseService, IMessageService messageService, 
            IValidationService validationService, ICurrentDocumentService currentDocumentService,
            INewCurrentDocumentEditorService currentDocumentEditorService, ILoggerFacade logger)
        {
            _licenseService = licenseService;
            _messageService = messageService;
            _validationService = validationService;
            CurrentDocumentService = currentDocumentService;
            CurrentDocumentEditorService = currentDocumentEditorService;
            Logger = logger;
            InitializeDelegates(DoAutoGenerateCustomRule, CanAutoGenerateCustomRule);
        }

        protected abstract bool DoesSelectionContainEnoughMonetaryDataObjects();

        protected abstract void ShowDialog();

        private void DoAutoGenerateCustomRule()
        {
            Logger.Info("Auto-Generate custom rule");

            // Check is valid customer
            bool isLicensed = _licenseService.CheckAccessAndNotifyOnFailure(LicenseType.Full);

            if (!isLicensed)
            {
                return;
            }

            // The reset is needed because FillSelectionInfo returns early when nothing is
            // selected, which would otherwise keep the previous run's value.
            DoesSelectionSpanMultipleParagraphs = false;
            FillSelectionInfo();            
            
            if (DoesSelectionContainEnoughMonetaryDataObjects())
            {
                ShowDialog();
            }
            else
            {
                _messageService.ShowError(ErrorMessage);
            }
        }

        /// <summary>
        /// For each selection, this collects its bookmarks, keeps the anchor ones, and looks up
        /// each anchor's tag in the current document's TagAnchors. Subclasses may override it to
        /// gather selection details differently.
        /// </summary>
        protected virtual void FillSelectionInfo()
        {
            var documentContent = CurrentDocumentEditorService.CurrentDocumentEditor.Document;
            SelectionCollection selections = documentContent.Selections;

            if (!selections.Any())
            {
                return;
            }

            // A null table cell at a selection's start means that selection begins outside any
            // table.
            DoesSelectionSpanMultipleParagraphs = selections.Any(s => documentContent.Tables.GetTableCell(s.Start) == null);

            // Keeps only anchor bookmarks whose tag's data type is numeric (this version's DataType
            // has no Monetary); the result is read from the current sub-document.
            SelectedMonetaryDataObjects = documentContent.GetFromCurrentSubDocument(sd => selections.SelectMany(s => sd.Bookmarks.Get(s))
                                                                                            .Where(b => b.IsAnchorBookmark())
                                                                                            .Select(b => b.GetTagAnchorId())
                                                                                            .Select(tagAnchorId => CurrentDocumentService.CurrentDocument.TagAnchors.Find(tagAnchorId))
                                                                                            .Where(t => _validationService.GetTagDataType(t.Data.Type) == DataType.Numeric)
                                                                                            .ToList());
        }
        
        /// <summary>
        /// Enabled only while a document is open, because execution reads its tag anchors.
        /// </summary>
        private bool CanAutoGenerateCustomRule()
        {
            return CurrentDocumentService.CurrentDocument != null;
        }
    }
}
