/*
 * Writes the auto-tag pane's rows into an archive entry named autoTagPaneState, in the
 * Root/Section/Row shape that the loading service reads back. CreateRootElement emits one Section
 * per dictionary entry, in the dictionary's enumeration order. Each row becomes a Row element with
 * four attributes.
 */
namespace Services.TaxonomyExtension {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    using Services.Helpers;

    using global::Tagging.Contracts;
    using global::Tagging.Contracts.TaxonomyExtension;

    internal sealed class AutoTagPaneStateSavingService : IAutoTagPaneStateSavingService {
        private readonly IAutoTagPaneStateService _autoTagPaneStateService;

        public AutoTagPaneStateSavingService(IAutoTagPaneStateService autoTagPaneStateService) {
            _autoTagPaneStateService = autoTagPaneStateService;
        }

        public void SaveAutoTagPaneState(string tempArchiveFilePath) {
            var autoTagPaneStateDocument = new XDocument(CreateRootElement());
            // The whole document is built in memory first and then handed to the zip helper as its
            // WriteTo method.
            ZipPasswordFileHelper.SaveEntryToZip(tempArchiveFilePath, @"autoTagPaneState", autoTagPaneStateDocument.WriteTo);
        }

        private XElement CreateRootElement() {
            var rootElement = new XElement(@"Root");
            foreach (var sectionElement in _autoTagPaneStateService.AutoTagRowsBySectionCode.Select(CreateSectionElement)) {
                rootElement.Add(sectionElement);
            }

            return rootElement;
        }

        private static XElement CreateSectionElement(KeyValuePair<string, ObservableCollection<AutoTagRowViewModel>> rowsBySectionCode) {
            // The section code is the dictionary key, which the loader uses to find or create the
            // matching collection.
            var sectionElement = new XElement(@"Section", new XAttribute(@"SectionCode", rowsBySectionCode.Key));
            foreach (var rowElement in rowsBySectionCode.Value.Select(CreateRowElement)) {
                sectionElement.Add(rowElement);
            }

            return sectionElement;
        }

        private static XElement CreateRowElement(AutoTagRowViewModel row) {
            // ReportLabel is passed as is, so it must not be null because XAttribute rejects a
            // null value. TaxonomyNodeName and StandardLabel fall back to an empty string, and
            // ShouldReverseSign is written as true or false.
            return new XElement(@"Row",
                new XAttribute(@"ReportLabel", row.ReportLabel),
                new XAttribute(@"TaxonomyNodeName", row.TaxonomyNodeName ?? string.Empty),
                new XAttribute(@"StandardLabel", row.StandardLabel ?? string.Empty),
                new XAttribute(@"ShouldReverseSign", row.ShouldReverseSign));
        }
    }
}
