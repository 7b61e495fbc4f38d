/*
 * Completes the versionable change-tracking base by writing a fresh time stamp onto the subclass's
 * versionable object whenever the base decides a stamp is due. Subclasses supply that object
 * through GetVersionable.
 */
using Common;
using Common.ViewModelInfrastructure;

using EnsureThat;

using Services.Contracts.CurrentDocument;

namespace Services.Contracts.Versioning
{
    public abstract class VersionableChangeTrackingViewModel : VersionableChangeTrackingViewModelBase
    {
        private readonly ITimeStampGenerator _timeStampGenerator;

        /// <summary>
        /// The base calls this, so GetVersionable must return a non-null object at that point, or
        /// assigning TimeStamp throws.
        /// </summary>
        protected override void UpdateTimeStamp() => this.GetVersionable().TimeStamp = this._timeStampGenerator.GenerateTimeStamp();

        protected abstract IVersionable GetVersionable();

        protected VersionableChangeTrackingViewModel(ICurrentDocumentService currentDocumentService, ITimeStampGenerator timeStampGenerator, IPropertyChangeTracker propertyChangeTracker, bool shouldStartChangeTracking = true)
            : base(currentDocumentService, propertyChangeTracker, shouldStartChangeTracking)
        {
            Ensure.That(timeStampGenerator, nameof(timeStampGenerator)).IsNotNull();
            this._timeStampGenerator = timeStampGenerator;
        }
    }
}
