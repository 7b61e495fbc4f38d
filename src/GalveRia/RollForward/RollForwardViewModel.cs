/*
 * Runs a confirmation dialog that rolls the current document forward one period. The start date is
 * fixed at construction as the day after the latest current instant period, and the editable end
 * date defaults to one year later less a day. Confirming first validates the document's tag
 * anchors under a busy indicator and may stop so the user can review the messages. Otherwise it
 * rolls periods, reloads report variables and rolls numeric anchors, then refreshes tags, clears
 * undo history and marks the document dirty. IsRollingForward and the busy indicator are set
 * around each phase and cleared before any return or rethrow.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Data;
using Data.Events;
using EnsureThat;
using FluentValidation;
using Prism.Logging;
using Common;
using Common.Events;
using Common.Extensions;
using Common.Interaction;
using Unity;
using GalveRia.RollForwardRelationship.Services;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Interfaces;
using TaxonomyData;
using TaxonomyData.Enums;

namespace GalveRia.RollForward
{
    internal class RollForwardViewModel : ConfirmationDialogViewModelBase
    {
        private readonly ApplicationMenuViewModel _avm;
        private readonly ILicensingService _licenseService;
        private readonly IReportVariableService _rvService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMessageService _messageService;
        private readonly IRollForwardValidationService _rollForwardValidationService;
        private readonly IPeriodRollForwardService _periodRollForwardService;
        private readonly INumericAnchorRollForwardService _numericAnchorRollForwardService;

        public RollForwardViewModel(
            ApplicationMenuViewModel applicationMenuViewModel,
            ILicensingService licenseService,
            IReportVariableService reportVariableService,
            ICurrentDocumentService currentDocumentService,
            IMessageService messageService,
            IRollForwardValidationService rollForwardValidationService,
            IPeriodRollForwardService periodRollForwardService,
            INumericAnchorRollForwardService numericAnchorRollForwardService,
            ILoggerFacade logger)
        {
            Ensure.That(applicationMenuViewModel, "applicationMenuViewModel").IsNotNull();
            Ensure.That(licenseService, "licenseService").IsNotNull();
            Ensure.That(reportVariableService, "reportVariableService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(rollForwardValidationService, "rollForwardValidationService").IsNotNull();
            Ensure.That(periodRollForwardService, "periodRollForwardService").IsNotNull();
            Ensure.That(numericAnchorRollForwardService, "numericAnchorRollForwardService").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _avm = applicationMenuViewModel;
            _licenseService = licenseService;
            _rvService = reportVariableService;
            _currentDocumentService = currentDocumentService;
            _messageService = messageService;
            _rollForwardValidationService = rollForwardValidationService;
            _periodRollForwardService = periodRollForwardService;
            _numericAnchorRollForwardService = numericAnchorRollForwardService;

            // Both dates come from the document at construction; ReportStartDate is get-only, so
            // only the end date can change afterwards.
            ReportStartDate = GetStartDate();
            ReportEndDate = GetEndDate();
        }

        public string ReportFormatCulture => _avm.ReportFormatCulture;

        public DateTime ReportStartDate { get; }

        private DateTime _reportEndDate;
        public DateTime ReportEndDate
        {
            get { return _reportEndDate; }
            // Setting the end date reruns the validator from GetValidator, and the errors it
            // records feed HasErrors in CanConfirm.
            set { SetAndValidateValue(ref _reportEndDate, value); }
        }

        protected override FluentValidation.IValidator GetValidator()
        {
            return new RollForwardViewModelValidator();
        }

        protected override bool CanConfirm()
        {
            // Confirmation is allowed only with a full license and no outstanding validation
            // errors.
            return _licenseService.CheckAccess(Data.LicenseType.Full) && !HasErrors;
        }

        protected override async Task DoConfirmAsync()
        {
            base.DoConfirm();
            _avm.StartUILevelBusyIndicator(Properties.Resources.RollForwardViewModelExecuteRollForwardBusyMessageDPM, 100);
            _avm.IsRollingForward = true;
            // Validation runs on the calling thread and returns both the user messages and the tag
            // anchors that the numeric-anchor roll uses later.
            var (messageItems, tagAnchors) = _rollForwardValidationService
                .Validate(_currentDocumentService.CurrentDocument.TagAnchors.Items);
            _avm.IsRollingForward = false;
            _avm.EndUILevelBusyIndicator();
            // When validation produced messages they are sent to the user; answering Yes ends the
            // method with the messages pane focused and nothing rolled, while any other answer
            // continues the roll.
            if (messageItems.IsNotEmpty())
            {
                DomainEvents.Raise(new SendUserNotificationMessagesEvent(messageItems));
                if (_messageService.ShowYesNoWarningQuestion(Properties.Resources.RollForwardWarningContinueQuestion, true) == MessageBoxResult.Yes)
                {
                    _avm.SetFocusCommand.Execute(Common.Enums.SetFocusTo.MessagesPane);
                    return;
                }
            }

            _avm.StartUILevelBusyIndicator(Properties.Resources.RollForwardViewModelExecuteRollForwardBusyMessageDPM, 100);
            _avm.IsRollingForward = true;
            // Report-variable change events stay suppressed through both roll steps and the
            // reload. An exception thrown in between lifts suppression and clears the busy state
            // before it propagates.
            _rvService.ShouldSuppressReportVariableChangedEvent = true;
            try
            {
                // The period roll and numeric-anchor roll run on the thread pool; between them
                // report variables are reloaded from the current document, and the anchors rolled
                // are those returned by validation.
                await Task.Run(() => _periodRollForwardService.RollForward(ReportStartDate, ReportEndDate));
                _rvService.LoadDocument(_currentDocumentService.CurrentDocument);
                await Task.Run(() => _numericAnchorRollForwardService.RollForward(tagAnchors));
            }
            catch
            {
                // On success the busy state is cleared further down after the refresh steps, so
                // this only covers the failure path.
                _avm.IsRollingForward = false;
                _avm.EndUILevelBusyIndicator();
                throw;
            }
            finally
            {
                _rvService.ShouldSuppressReportVariableChangedEvent = false;
            }
            // Refreshes every inline tag, not only the selected anchor, and forces data tags to
            // update before undo history is cleared and the document is marked dirty.
            _avm.UpdateInlineTags(selectedAnchorOnly: false);
            _avm.ForceUpdateDataTags();
            _avm.ClearUndoHistory();
            _currentDocumentService.CurrentDocument.IsDirty = true;
            _avm.IsRollingForward = false;
            // A refresh-link question is shown while the busy indicator is still up, only when
            // external links are found.
            if (_avm.CheckForExternalLinks())
                _avm.ShowRefreshLinkQuestion();
            _avm.EndUILevelBusyIndicator();
            // Messages the user chose to continue past are brought into view once the roll has
            // finished.
            if (messageItems.IsNotEmpty())
                _avm.SetFocusCommand.Execute(Common.Enums.SetFocusTo.MessagesPane);
        }

        private DateTime GetStartDate()
        {
            // Requires at least one current instant period, otherwise Last throws; with several,
            // the latest start date wins, and one day is added.
            return _currentDocumentService.CurrentDocument.Periods
                .Where(p => p.Type == PeriodType.Instant && p.Role == PeriodRole.Current)
                .OrderBy(p => p.StartDate).Last().StartDate.AddDays(1);
        }

        private DateTime GetEndDate()
        {
            // An instant on the last day of a year gives a start on the first day of the next
            // year, plus one year gives the following first day, and minus one day gives the last
            // day of that next year.
            var endDate = GetStartDate();
            endDate = endDate.AddYears(1);
            endDate = endDate.AddDays(-1);
            return endDate;
        }
    }
}
