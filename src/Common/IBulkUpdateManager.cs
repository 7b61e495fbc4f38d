/*
 * Suspend and resume calls for bulk change events, and start and end calls for a UI-level busy
 * indicator.
 */
namespace Common
{

    public interface IBulkUpdateManager
    {
        void SuspendBulkChangeEvents();
        void ResumeBulkChangeEvents();

        void StartUILevelBusyIndicator();
        void EndUILevelBusyIndicator();
    }

}
