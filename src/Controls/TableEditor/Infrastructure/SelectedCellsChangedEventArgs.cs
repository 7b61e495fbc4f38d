/*
 * Event data giving the selected cells as anchor ids and whether to scroll to them.
 */
using System;
using System.Collections.Generic;

namespace Controls.TableEditor.Infrastructure {
    public class SelectedCellsChangedEventArgs : EventArgs {
        public bool ScrollToSelection { get; set; }
        public IEnumerable<string> SelectedAnchorIds { get; set; }
    }
}
