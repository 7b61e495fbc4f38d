/*
 * Change-tracking view model base that asks subclasses to update a time stamp each time the
 * changed status flips, but only while the current document is a report that is not a DPM
 * document.
 */
using Common.ViewModelInfrastructure;

using EnsureThat;

using Services.Contracts.CurrentDocument;

namespace Services.Contracts.Versioning
{
    public abstract class VersionableChangeTrackingViewModelBase : HotChangeTrackingViewModel
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        protected VersionableChangeTrackingViewModelBase(ICurrentDocumentService currentDocumentService, IPropertyChangeTracker propertyChangeTracker, bool shouldStartChangeTracking = true)
            : base(propertyChangeTracker, shouldStartChangeTracking)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService));
            this._currentDocumentService = currentDocumentService;
        }

        protected override void OnIsChangedStatusChanged()
        {
            // Stamping is skipped when no document is open, when it is a DPM document, or when its
            // type is anything other than Report, so a DPM report never gets a stamp here.
            if (this._currentDocumentService.CurrentDocument == null ||
                this._currentDocumentService.CurrentDocument.IsDPMDocument ||
                this._currentDocumentService.CurrentDocument.Type != global::Data.DocumentType.Report) return;

            this.UpdateTimeStamp();
        }

        protected abstract void UpdateTimeStamp();
    }
}
