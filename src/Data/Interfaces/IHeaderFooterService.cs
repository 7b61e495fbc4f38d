/*
 * Header and footer operations, mostly in pairs: methods named New or without a suffix take
 * DevExpress types, while those named Legacy, along with UpdateHeadersAndFooters and
 * GetNonEmptyHeadersAndFooters, take Telerik RadDocument types.
 */
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents a service for headers and footers
    /// </summary>
    public interface IHeaderFooterService
    {
        /// <summary>
        /// The update action receives a RadDocument, where the DevExpress version below passes a
        /// SubDocument.
        /// </summary>
        void UpdateHeadersAndFooters(RadDocument document, Action<RadDocument> updateAction);

        void UpdateHeadersAndFootersNew(Document document, Action<SubDocument> updateAction);

        /// <summary>
        /// Section is written with its full namespace because both imported libraries define a
        /// Section type, and the short name would not compile.
        /// </summary>
        bool HasLinkToPreviousSectionHeader(IRatDocument document, DevExpress.XtraRichEdit.API.Native.Section importedSection, Document importedDocument);

        bool HasLinkToPreviousSectionFooter(IRatDocument document, DevExpress.XtraRichEdit.API.Native.Section importedSection, Document importedDocument);

        bool HasLinkToPreviousSectionHeaderLegacy(IRatDocument document, Telerik.Windows.Documents.Model.Section importedSection, RadDocument importedDocument);

        bool HasLinkToPreviousSectionFooterLegacy(IRatDocument document, Telerik.Windows.Documents.Model.Section importedSection, RadDocument importedDocument);

        /// <summary>
        /// Returns only headers and footers that are not empty.
        /// </summary>
        IEnumerable<HeaderFooterBase> GetNonEmptyHeadersAndFooters(RadDocument document);
    }
}
