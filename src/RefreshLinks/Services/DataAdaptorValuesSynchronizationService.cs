/*
 * Finds external data adaptors that support refresh links, gets the anchors whose values changed
 * for one adaptor, and writes new values into those anchors. GetExternalDataAdaptors yields one
 * status item per adaptor and records the adaptor's type name. GetChangedTagAnchorsForAdaptor uses
 * that name to fetch the adaptor, lets it produce action items, names their anchors and fills in
 * the status item. ApplyValueChanges then copies each action item's target values into its anchor.
 */
using Common;
using Data;
using EnsureThat;
using Services.Contracts.Data;
using Services.Contracts.Tagging;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace RefreshLinks.Services
{
    internal sealed class DataAdaptorValuesSynchronizationService : IDataAdaptorValuesSynchronizationService
    {
        private readonly IDataService _dataService;
        private readonly IAnchorPositionService _anchorPositionService;

        public DataAdaptorValuesSynchronizationService(IDataService dataService, IAnchorPositionService anchorPositionService)
        {
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(anchorPositionService, nameof(anchorPositionService)).IsNotNull();
            _dataService = dataService;
            _anchorPositionService = anchorPositionService;
        }

        public IReadOnlyCollection<RefreshLinksStatusItem> GetExternalDataAdaptors(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            // The calculation adaptor is left out by comparing full type names. A null display
            // name becomes an empty string. The stored type name is what
            // GetChangedTagAnchorsForAdaptor later passes to GetAdaptor.
            return _dataService.GetAvailableAdaptors(document)
                                                                .Where(a => a.SupportsRefreshLinks && (a.TypeName != typeof(global::Services.CalculationAdaptor.CalculationDataAdaptor).FullName))
                                                                .Select(dataAdaptor => new RefreshLinksStatusItem(dataAdaptor.DisplayName ?? "", RefreshLinksOperation.DataAdaptorValues, dataAdaptor.TypeName))
                                                                .ToReadOnly();
        }

        /// <summary>
        /// The status item is passed to the adaptor by ref, so the adaptor may change it or replace
        /// it. The steps after that call work on whatever it leaves, including any error status it
        /// set. A null selectedAnchorIds is passed on to the adaptor unchanged.
        /// </summary>
        public IReadOnlyCollection<RefreshLinksActionItem> GetChangedTagAnchorsForAdaptor(RefreshLinksStatusItem statusItem, IRatDocument document,
                                                                                                                                                                        List<string> selectedAnchorIds = null)
        {
            //Get and return the requested anchors
            var refreshLinksActionItems = _dataService.GetAdaptor(statusItem.AdaptorTypeName).RefreshLinksValues(document, ref statusItem, selectedAnchorIds).ToReadOnly();

            // Anchor display names are filled in only after the adaptor returns, using the
            // position service for each item's Anchor.
            InitializeActionItemAnchorNames(refreshLinksActionItems, document);

            // The change count is the number of returned action items, for example 3 items gives
            // ChangesFound 3. The status message below reports it.
            statusItem.ChangesFound = refreshLinksActionItems.Count;

            //Set the status item's status accordingly
            UpdateStatusItemStatusProperties(statusItem);

            return refreshLinksActionItems;
        }

        public void ApplyValueChanges(IReadOnlyCollection<RefreshLinksActionItem> refreshLinksActionItems, IRatDocument document)
        {
            foreach (var refreshLinksActionItem in refreshLinksActionItems)
            {
                // An item whose anchor is neither attached nor found by reference is skipped
                // without any error.
                var anchor = GetAnchor(refreshLinksActionItem, document);
                if (anchor != null)
                {
                    // All three forms of the value (raw, display-formatted and XBRL-formatted) are
                    // copied together, so the anchor never shows a mix of old and new.
                    anchor.Data.Value = refreshLinksActionItem.ToDataObj.Value;
                    anchor.Data.FormattedDisplayValue = refreshLinksActionItem.ToDataObj.FormattedDisplayValue;
                    anchor.Data.FormattedXbrlValue = refreshLinksActionItem.ToDataObj.FormattedXbrlValue;
                }
            }
        }

        private void InitializeActionItemAnchorNames(IReadOnlyCollection<RefreshLinksActionItem> actionItems, IRatDocument document)
        {
            foreach (var actionItem in actionItems)
            {
                // The name is computed from the anchor object itself, so an item with no attached
                // anchor gets whatever the position service returns for that value.
                actionItem.AnchorName = _anchorPositionService.GetAnchorPositionDisplayString(document, actionItem.Anchor);
            }
        }

        private Data.ITagAnchor GetAnchor(RefreshLinksActionItem refreshLinksActionItem, IRatDocument document)
        {
            // An attached anchor object takes precedence. The document lookup by reference runs
            // only when none is attached.
            var anchor = refreshLinksActionItem.Anchor;
            if (anchor == null)
            {
                // A blank or whitespace reference returns null at once, without searching the
                // document.
                if (string.IsNullOrWhiteSpace(refreshLinksActionItem.AnchorRef))
                    return null;

                // The lookup can also find nothing. The caller checks for null before writing any
                // values.
                anchor = document.TagAnchors.TryFind(refreshLinksActionItem.AnchorRef);
            }

            return anchor;
        }

        //Sets the passed RefreshLinksStatusItem instance's status message and other fields accordingly based on the state of the item
        private void UpdateStatusItemStatusProperties(RefreshLinksStatusItem statusItem)
        {
            // An error status set by the adaptor is kept; only otherwise is the item marked
            // Done. Both paths report 100 percent because processing has ended either way.
            if (statusItem.Status != RefreshLinksStatus.AbortedOrDoneSomeErrors
                     && statusItem.Status != RefreshLinksStatus.Failed)
            {
                statusItem.PercentageComplete = 100;
                statusItem.Status = RefreshLinksStatus.Done;

                // With ChangesFound 3, the changes-found text is formatted with 3. With 0, the
                // fixed no-changes text is used.
                statusItem.StatusMessage = statusItem.ChangesFound > 0
                                                                ? string.Format(Properties.Resources.ProcessDataAdaptorsValuesChangesFoundString, statusItem.ChangesFound)
                                                                : Properties.Resources.ProcessDataAdaptorsValuesNoChangesFoundString;
            }
            else
            {
                statusItem.PercentageComplete = 100;
                // The error message reports both the change count and the error count that the
                // adaptor recorded.
                statusItem.StatusMessage = string.Format(Properties.Resources.ProcessDataAdaptorsValuesErrorsFoundString, statusItem.ChangesFound,
                                                                                                                                                                        statusItem.ErrorsFound);
            }
        }


    }
}
