/*
 * Adds rows to the auto-tag pane, one for each selected description cell whose text is a new
 * report label. DoAddReportLabels first makes sure only the description column is selected. It
 * then runs AddRows against the current sub-document. AddRows reads the first paragraph of each
 * selection range, trims it, and hands each label the pane state service reports as unique to
 * InsertNewRow. InsertNewRow creates the row and attaches a matching taxonomy node name when the
 * lookup finds one. The count of added rows chooses which result message is shown.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Linq;
using Common.Commands;
using Common.DevExpressExtensions;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Prism.Logging;
using GalveRia.Interfaces;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Tagging.Contracts;
using Tagging.Contracts.TaxonomyExtension;

namespace GalveRia.Commands.Tagging
{
    internal sealed class AddReportLabelsCommand : AsyncRelayCommand, IAddReportLabelsCommand
    {
        /// <summary>
        /// Not readonly because it is filled lazily by AutoTagPaneStateService; it stays null until
        /// that property is first read.
        /// </summary>
        private IAutoTagPaneStateService _autoTagPaneStateService;
        private readonly IMessageService _messageService;
        private readonly ITaxonomyViewModel _taxonomyViewModel;
        private readonly Func<IAutoTagPaneStateService> _autoTagPaneViewModelFactory;
        private readonly IAutomaticTableTaggingHelper _automaticTableTaggingHelper;
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        private readonly ILoggerFacade _logger;

        public AddReportLabelsCommand(
            IMessageService messageService,
            ITaxonomyViewModel taxonomyViewModel,
            IAutomaticTableTaggingHelper automaticTableTaggingHelper,
            Func<IAutoTagPaneStateService> autoTagPaneViewModelFactory,
            INewCurrentDocumentEditorService currentDocumentEditorService,
            ILoggerFacade logger)
        {
            _messageService = messageService;
            _taxonomyViewModel = taxonomyViewModel;
            _automaticTableTaggingHelper = automaticTableTaggingHelper;
            _autoTagPaneViewModelFactory = autoTagPaneViewModelFactory;
            _currentDocumentEditorService = currentDocumentEditorService;
            _logger = logger;

            InitializeDelegates(DoAddReportLabels, CanAddReportLabels);
        }

        /// <summary>
        /// The factory runs on the first access only, and its result is cached. Every later call,
        /// including the uniqueness checks and row additions, works on that same instance.
        /// </summary>
        private IAutoTagPaneStateService AutoTagPaneStateService => this._autoTagPaneStateService ??
                                                                    (this._autoTagPaneStateService =
                                                                        _autoTagPaneViewModelFactory.Invoke());

        private void DoAddReportLabels()
        {
            Document document = this._currentDocumentEditorService.CurrentDocumentEditor.Document;

            // A selection that covers anything besides the description column shows an error and
            // adds no rows.
            if (!_automaticTableTaggingHelper.IsOnlyDescriptionColumnSelected())
            {
                _messageService.ShowError(GalveRia.Properties.Resources.AutoTagPaneAddReportLabelErrorMessage);
                return;
            }

            // The number returned here is the count of rows that AddRows inserted.
            int rowsAdded = document.GetFromCurrentSubDocument(AddRows);
            
            // Zero rows shows the no-unique-labels message. Any other count is formatted into the
            // rows-added message; for example, 3 new labels put 3 into that text.
            string resultsMessage = rowsAdded == 0
                ? GalveRia.Properties.Resources.AutoTagPaneAddReportLabelNoUniqueLabelsFoundResultMessage
                : string.Format(GalveRia.Properties.Resources.AutoTagPaneAddReportLabelRowsAddedResultMessage, rowsAdded);

            _messageService.ShowInformation(resultsMessage);
        }

        private int AddRows(SubDocument document)
        {
            var descriptionColumnSelectionRanges = _automaticTableTaggingHelper.GetSelectionRanges();

            int rowsAdded = 0;
            foreach (DocumentRange selectionRange in descriptionColumnSelectionRanges)
            {
                // Only the first paragraph of each range is read, and surrounding whitespace is
                // trimmed, so "  Revenue  " is checked and stored as "Revenue".
                string descriptionText = document.GetText(document.Paragraphs.Get(selectionRange).First().Range).Trim();
                if (AutoTagPaneStateService.IsReportLabelUnique(descriptionText))
                {
                    // The taxonomy is read from the view model again for each inserted label.
                    InsertNewRow(_taxonomyViewModel.CurrentTaxonomy, descriptionText);
                    rowsAdded++;
                }
            }

            return rowsAdded;
        }

        private void InsertNewRow(Data.ApplicationTaxonomy taxonomy, string value)
        {
            var model = AutoTagPaneStateService.CreateNewRow();
            model.ReportLabel = value;
            // The taxonomy node name is set only when the helper's lookup succeeds; otherwise the
            // row keeps just its report label.
            if (_automaticTableTaggingHelper.TryFindSingleTaxonomyNodeByLabel(taxonomy, value).Match(out var taxonomyNode))
            {
                model.TaxonomyNodeName = taxonomyNode.Name;
            }
            AutoTagPaneStateService.Rows.Add(model);
        }

        private bool CanAddReportLabels()
        {
            // Enabled only when the pane state service reports auto tagging enabled for the
            // selected section. If the factory yields null, the fallback keeps the command
            // disabled.
            return this.AutoTagPaneStateService?.IsAutoTaggingEnabledForSelectedSection ?? false;
        }
    }
}
