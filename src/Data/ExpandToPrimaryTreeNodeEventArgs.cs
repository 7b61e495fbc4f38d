/*
 * Event arguments that carry one path string, set by the constructor and writable afterwards.
 */
using System;

namespace Data
{
    public class ExpandToPrimaryTreeNodeEventArgs : EventArgs
    {
        public string path { get; set; }

        public ExpandToPrimaryTreeNodeEventArgs(string passedPath)
        {
            path = passedPath;
        }
    }
}
