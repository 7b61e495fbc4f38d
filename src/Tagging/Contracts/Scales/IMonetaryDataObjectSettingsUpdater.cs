/*
 * Declares how monetary settings are written into a document. The source or destination scale can
 * be set on its own, or currency and both scales can be set in one call, where any of the three
 * Option values may be empty.
 */
namespace Tagging.Contracts.Scales
{
    using Data;
    using SuccincT.Options;

    public interface IMonetaryDataObjectSettingsUpdater
    {
        void UpdateSourceScale(IRatDocument document, IScale sourceScale);

        void UpdateDestinationScale(IRatDocument document, IScale destinationScale);

        void UpdateDataObjectSettings(
            IRatDocument document,
            Option<string> currency,
            Option<IScale> sourceScale,
            Option<IScale> destinationScale);
    }
}
