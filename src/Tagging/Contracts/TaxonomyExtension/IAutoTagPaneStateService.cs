/*
 * Declares the state behind an auto-tag pane. It covers whether auto tagging is on for the
 * selected section, the current rows, rows keyed by section code, creating a new row and checking
 * that a report label is unique.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Tagging.Contracts.TaxonomyExtension
{
    public interface IAutoTagPaneStateService
    {
        bool IsAutoTaggingEnabledForSelectedSection { get; }

        ObservableCollection<AutoTagRowViewModel> Rows { get; }

        IDictionary<string, ObservableCollection<AutoTagRowViewModel>> AutoTagRowsBySectionCode { get; }

        AutoTagRowViewModel CreateNewRow();

        bool IsReportLabelUnique(string reportLabel);
    }
}
