/*
 * Carries a path string with an event, set when the arguments are created.
 */
using System;

namespace GalveRia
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
