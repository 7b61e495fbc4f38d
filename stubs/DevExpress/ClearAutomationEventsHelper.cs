// Stands in for DevExpress' ClearAutomationEventsHelper (DevExpress.Xpf.Core): the switch the program's
// start turns off; nothing here raises automation events.
namespace DevExpress.Xpf.Core
{
    public static class ClearAutomationEventsHelper
    {
        public static bool IsEnabled { get; set; } = true;
    }
}
