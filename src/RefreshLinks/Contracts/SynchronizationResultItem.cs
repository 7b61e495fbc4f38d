/*
 * Immutable record of one synchronized item: its identity, whether it was added, updated or
 * removed, whether that succeeded, and optional free-text detail.
 */
using Common;
using EnsureThat;


namespace RefreshLinks.Contracts
{
    public sealed class SynchronizationResultItem
    {
        public SynchronizationResultItem(IIdentity item, SynchronizationAction action, SynchronizationResult result, string additionalInfo = null)
        {
            // Item must not be null, but AdditionalInfo stays null when no detail is given.
            Ensure.That(item, nameof(item)).IsNotNull();

            Item = item;
            Action = action;
            Result = result;
            AdditionalInfo = additionalInfo;
        }

        public IIdentity Item { get; }

        public SynchronizationAction Action { get; }

        public SynchronizationResult Result { get; }

        public string AdditionalInfo { get; }
    }
}
