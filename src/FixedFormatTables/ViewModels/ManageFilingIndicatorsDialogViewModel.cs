/*
 * Backs the dialog for marking a document's filing indicators positive or negative. On
 * construction it fixes the current document id, attaches its own FilingIndicators collection to
 * the load command and runs it. The user then toggles rows. Confirming gathers the checked ids
 * into one payload for the apply command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Commands;
using Common.Extensions;
using Common.Interaction;
using EnsureThat;
using FixedFormatTables.ViewModels.Commands;
using Services.Contracts.CurrentDocument;

namespace FixedFormatTables.ViewModels
{
    internal sealed class ManageFilingIndicatorsDialogViewModel : ConfirmationDialogViewModelBase
    {
        private readonly Guid _documentId;
        private readonly ILoadFilingIndicatorsCommand _loadFilingIndicatorsCommand;
        private readonly IApplyFilingIndicatorValuesCommand _applyFilingIndicatorValuesCommand;

        public ObservableCollection<FilingIndicatorViewModel> FilingIndicators { get; }
            = new ObservableCollection<FilingIndicatorViewModel>();

        public ManageFilingIndicatorsDialogViewModel(ICurrentDocumentService currentDocumentService,
                                                     ILoadFilingIndicatorsCommand loadFilingIndicatorsCommand,
                                                     IApplyFilingIndicatorValuesCommand applyFilingIndicatorValuesCommand)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(loadFilingIndicatorsCommand, nameof(loadFilingIndicatorsCommand)).IsNotNull();
            Ensure.That(applyFilingIndicatorValuesCommand, nameof(applyFilingIndicatorValuesCommand)).IsNotNull();
            // The id is read only once, so the dialog keeps working on the document that was
            // current when the dialog was created.
            _documentId = currentDocumentService.CurrentDocument.Id;
            _loadFilingIndicatorsCommand = loadFilingIndicatorsCommand;
            _applyFilingIndicatorValuesCommand = applyFilingIndicatorValuesCommand;
            InitializeCommands();
            LoadFilingIndicators();
        }

        private void InitializeCommands()
        {
            DeselectAllCommand = new AsyncRelayCommand(DeselectAll);
        }

        private void LoadFilingIndicators()
        {
            // Attach has to come before Execute, or the load command throws
            // InvalidOperationException.
            _loadFilingIndicatorsCommand.Attach(FilingIndicators);
            _loadFilingIndicatorsCommand.Execute(_documentId);
        }

        public IAsyncCommand DeselectAllCommand { get; private set; }

        /// <summary>
        /// Rows that are not editable keep their state. Editable rows end with neither flag set.
        /// </summary>
        private void DeselectAll()
        {
            foreach (var fi in FilingIndicators.Where(fi => fi.IsEditable))
            {
                fi.IsPositiveChecked = false;
                fi.IsNegativeChecked = false;
            }
        }

        protected override void DoConfirm()
        {
            // Values are applied before the base confirmation runs. For example, if A is positive,
            // B negative and C neither, the positive list is {A} and the negative list is {B}. C
            // appears in neither list.
            _applyFilingIndicatorValuesCommand.Execute(new ApplyFilingIndicatorValuesCommandPayload(_documentId, GetPositiveFilingIndicatorsIds(), GetNegativeFilingIndicatorsIds()));
            base.DoConfirm();
        }

        private IReadOnlyCollection<Guid> GetPositiveFilingIndicatorsIds()
        {
            // Rows that are not editable are included too, so reported indicators are sent with
            // their current state.
            return FilingIndicators.Where(i => i.IsPositiveChecked).Select(i => i.Id).ToReadOnly();
        }

        private IReadOnlyCollection<Guid> GetNegativeFilingIndicatorsIds()
        {
            return FilingIndicators.Where(i => i.IsNegativeChecked).Select(i => i.Id).ToReadOnly();
        }
    }
}
