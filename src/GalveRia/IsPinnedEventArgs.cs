using System;

namespace GalveRia
{
    /// <summary>
    /// Tells the shell whether a panel is now pinned.
    /// </summary>
    public class IsPinnedEventArgs : EventArgs
    {
        public bool IsPinned { get; set; }
    }
}
