/*
 * Event data holding one settable anchor identifier string.
 */
using System;

namespace Services.ReportVariables
{
    public class UpdateTagEventArgs : EventArgs
    {
        public string AnchorId { get; set; }
    }
}
