/*
 * Names the page container id and the page class, plus a placeholder element; DummyTag wraps
 * DummyTagName as a self-closing dummyStyle element.
 */
namespace FormatProviders.Xbrl.Constants
{
    internal static class Styles
    {
        public const string DummyTagName = "dummyStyle";
        public const string PageContainerId = "page-container";
        public const string PageClass = "page";
        public static string DummyTag = "<" + DummyTagName + " />";
    }
}
