/*
 * Event data carrying a single data adaptor type string.
 */
using System;

namespace Data
{
    public class RefreshAnchorBasedCollectionEventArgs : EventArgs
    {
        public string DataAdaptorType { get; set; }
    }
}
