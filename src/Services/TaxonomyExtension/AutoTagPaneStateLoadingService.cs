/*
 * Restores the auto-tag pane's rows from an optional XML entry named autoTagPaneState inside an
 * opened zip archive. TryLoadAutoTagPaneState opens and parses the entry. LoadSections then walks
 * each Section element and appends rows to the section dictionary held by the auto-tag pane state
 * service. ToAutoTagRowViewModel builds each row through that same service. Afterwards the current
 * document's dirty flag is set back to the value it had before loading, so loading does not count
 * as an edit.
 */
namespace Services.TaxonomyExtension {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using Common.Extensions;

    using Ionic.Zip;

    using Services.Contracts.CurrentDocument;
    using Services.Helpers;

    using global::Tagging.Contracts;
    using global::Tagging.Contracts.TaxonomyExtension;

    internal sealed class AutoTagPaneStateLoadingService : IAutoTagPaneStateLoadingService {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IAutoTagPaneStateService _autoTagPaneStateService;

        public AutoTagPaneStateLoadingService(ICurrentDocumentService currentDocumentService, IAutoTagPaneStateService autoTagPaneStateService) {
            _currentDocumentService = currentDocumentService;
            _autoTagPaneStateService = autoTagPaneStateService;
        }

        public void TryLoadAutoTagPaneState(ZipFile zip) {
            // An archive without this entry leaves the pane state untouched instead of failing.
            if (!ZipPasswordFileHelper.DoesZipContainEntry(zip, @"autoTagPaneState")) {
                return;
            }

            using (var zipArchiveEntryStream = ZipPasswordFileHelper.OpenEntryFromZip(zip, @"autoTagPaneState")) {
                // Prohibiting DTD processing makes an entry that contains a DTD fail to load with
                // an exception instead of being expanded.
                using (var xmlReader = new XmlTextReader(zipArchiveEntryStream) { DtdProcessing = DtdProcessing.Prohibit }) {
                    var rootElement = XDocument.Load(xmlReader).GetRoot();
                    // Any other root name is taken as not being pane state, and nothing is loaded.
                    if (rootElement.Name.LocalName != @"Root") {
                        return;
                    }

                    LoadSections(rootElement.Elements(@"Section"));
                }
            }
        }

        private void LoadSections(IEnumerable<XElement> sectionElements) {
            var isDocumentDirty = _currentDocumentService.CurrentDocument.IsDirty;

            foreach (var sectionElement in sectionElements) {
                var sectionCode = sectionElement.ParseStringType(@"SectionCode");
                // Sections already present keep their existing rows and the loaded rows are
                // appended after them; an unknown code first gets a new empty collection.
                if (!_autoTagPaneStateService.AutoTagRowsBySectionCode.TryGetValue(sectionCode, out var rowsInSection)) {
                    _autoTagPaneStateService.AutoTagRowsBySectionCode.Add(sectionCode, rowsInSection = new ObservableCollection<AutoTagRowViewModel>());
                }

                rowsInSection.AddRange(LoadAutoTagRows(sectionElement.Elements(@"Row")));
            }

            // Puts back the flag captured before the loop, whatever the row additions did to it.
            _currentDocumentService.CurrentDocument.IsDirty = isDocumentDirty;
        }

        private IEnumerable<AutoTagRowViewModel> LoadAutoTagRows(IEnumerable<XElement> rowElements) {
            // This is a lazy projection, so rows are only created when AddRange enumerates it.
            return rowElements.Select(ToAutoTagRowViewModel);
        }

        private AutoTagRowViewModel ToAutoTagRowViewModel(XElement rowElement) {
            var row = _autoTagPaneStateService.CreateNewRow();
            row.ReportLabel = rowElement.ParseStringType(@"ReportLabel");
            row.TaxonomyNodeName = rowElement.ParseStringType(@"TaxonomyNodeName");
            row.StandardLabel = rowElement.ParseStringType(@"StandardLabel");
            row.ShouldReverseSign = rowElement.ParseBoolType(@"ShouldReverseSign");

            return row;
        }
    }
}
