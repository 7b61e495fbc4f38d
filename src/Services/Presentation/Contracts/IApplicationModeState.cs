/*
 * Holds the ApplicationMode that Initialize derives from two startup flags.
 */
namespace Services.Presentation.Contracts
{
    public interface IApplicationModeState
    {
        void Initialize(bool isReportAutomation, bool isXBRLTagging);

        ApplicationMode ApplicationMode { get; }
    }
}
