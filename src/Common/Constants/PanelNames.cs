/*
 * Panel name strings; only the outline panel's name is defined.
 */
#region Usings

#endregion

namespace Common.Constants
{
    public static class PanelNames
    {
        public const string OutlinePanel = "OutlinePanel";
    }
}
