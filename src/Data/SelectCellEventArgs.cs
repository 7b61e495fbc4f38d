/*
 * Event data with a list of anchor ids and a ScrollToCells flag.
 */
using System;
using System.Collections.Generic;

namespace Data
{
    public class SelectCellEventArgs : EventArgs
    {
        public SelectCellEventArgs()
        {
            // Starts empty so handlers can add ids without a null check.
            AnchorIds = new List<string>();
        }

        public List<string> AnchorIds { get; set; }

        public bool ScrollToCells { get; set; }
    }
}
