/*
 * Carries the text and the icon string shown in a connection editor header.
 */
namespace Data
{

    public class ConnectionEditorHeaderInfo
    {
        public string Text { get; set; }

        public string Icon { get; set; }
    }
}
