/*
 * Extension methods on the DevExpress rich-edit Section copy one section's settings, headers and
 * footers onto another, and clear, link, unlink, edit or search the header and footer of each
 * HeaderFooterType. Every per-kind operation is applied to the four types in the fixed order
 * First, Odd, Even, Primary. The public header and footer methods go through private per-type
 * helpers that first check HasHeader or HasFooter, so types a section lacks are skipped. Content
 * is edited inside a BeginUpdate/EndUpdate pair on a SubDocument. Searches drop down to the native
 * model and release the sub-document they create once the search function returns.
 */
using System;
using System.Linq;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using Common.Extensions;

using SuccincT.Options;

namespace Common.DevExpressExtensions
{
    public static partial class SectionExtensions
    {
        /// <summary>
        /// Gets the section width.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns>
        /// The section width.
        /// </returns>
        public static float GetSectionWidth(this Section section)
        {
            // In landscape the page's Height is returned as the horizontal extent. For example,
            // Width 850 and Height 1100 give 1100 when Landscape is true and 850 when it is false.
            return section.Page.Landscape ? section.Page.Height : section.Page.Width;
        }

        /// <summary>
        /// Copies the properties.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyProperties(this Section destSection, Section sourceSection)
        {
            // Tray, start type and direction settings are copied first. The helper calls that
            // follow run in a fixed order: numbering, notes, headers and footers, then page size
            // and margins, and columns last.
            destSection.FirstPageTray = sourceSection.FirstPageTray;
            destSection.OtherPagesTray = sourceSection.OtherPagesTray;
            destSection.StartType = sourceSection.StartType;
            destSection.RightToLeft = sourceSection.RightToLeft;

            // Each helper takes the destination as its first argument, so all of them write into
            // destSection.
            CopyPageNumbering(destSection, sourceSection);
            CopyLineNumbering(destSection, sourceSection);
            CopyFootnoteAndEndnoteOptions(destSection, sourceSection);
            CopyHeadersAndFooters(destSection, sourceSection);
            CopyLayoutProperties(destSection, sourceSection);
            // Column settings are copied as a whole, by reading the source's column list and
            // setting it on the destination.
            destSection.Columns.SetColumns(sourceSection.Columns.GetColumns());
        }

        /// <summary>
        /// Copies the page numbering.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyPageNumbering(this Section destSection, Section sourceSection)
        {
            // Continuation and format are always copied. The start number is copied only when it
            // is valid, as checked below.
            destSection.PageNumbering.ContinueNumbering = sourceSection.PageNumbering.ContinueNumbering;
            destSection.PageNumbering.NumberingFormat = sourceSection.PageNumbering.NumberingFormat;
            // A negative source start number is not copied, and the destination keeps its own
            // value. For example, -1 is skipped while 5 is written.
            if (sourceSection.PageNumbering.FirstPageNumber < 0)
                return;
            destSection.PageNumbering.FirstPageNumber = sourceSection.PageNumbering.FirstPageNumber;
        }

        /// <summary>
        /// Copies the line numbering.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyLineNumbering(this Section destSection, Section sourceSection)
        {
            // Each of the four line-numbering settings is copied value for value, with no checks.
            destSection.LineNumbering.CountBy = sourceSection.LineNumbering.CountBy;
            destSection.LineNumbering.Distance = sourceSection.LineNumbering.Distance;
            destSection.LineNumbering.RestartType = sourceSection.LineNumbering.RestartType;
            destSection.LineNumbering.Start = sourceSection.LineNumbering.Start;
        }

        /// <summary>
        /// Copies the footnote and endnote options.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyFootnoteAndEndnoteOptions(this Section destSection, Section sourceSection)
        {
            // Footnotes are copied before endnotes. The two option sets are independent, so the
            // order has no effect on the result.
            CopyFootnoteOptions(destSection, sourceSection);
            CopyEndnoteOptions(destSection, sourceSection);
        }

        /// <summary>
        /// Copies the footnote options.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyFootnoteOptions(this Section destSection, Section sourceSection)
        {
            // Five footnote settings are copied. Endnotes are handled separately and copy a
            // different set of four.
            destSection.FootnoteOptions.Position = sourceSection.FootnoteOptions.Position;
            destSection.FootnoteOptions.RestartType = sourceSection.FootnoteOptions.RestartType;
            destSection.FootnoteOptions.NumberingFormat = sourceSection.FootnoteOptions.NumberingFormat;
            destSection.FootnoteOptions.ColumnCount = sourceSection.FootnoteOptions.ColumnCount;
            destSection.FootnoteOptions.StartNumber = sourceSection.FootnoteOptions.StartNumber;
        }

        /// <summary>
        /// Copies the endnote options.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyEndnoteOptions(this Section destSection, Section sourceSection)
        {
            // The endnote set includes Suppress and has no Position or ColumnCount, unlike the
            // footnote set.
            destSection.EndnoteOptions.RestartType = sourceSection.EndnoteOptions.RestartType;
            destSection.EndnoteOptions.NumberingFormat = sourceSection.EndnoteOptions.NumberingFormat;
            destSection.EndnoteOptions.StartNumber = sourceSection.EndnoteOptions.StartNumber;
            destSection.EndnoteOptions.Suppress = sourceSection.EndnoteOptions.Suppress;
        }

        /// <summary>
        /// Copies the headers and footers.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyHeadersAndFooters(this Section destSection, Section sourceSection)
        {
            // The first-page flag is copied before any header or footer, so the destination
            // already has the source's setting when the per-type copies run.
            destSection.DifferentFirstPage = sourceSection.DifferentFirstPage;
            // All four header types are done before any footer.
            CopyHeaders(destSection, sourceSection);
            CopyFooters(destSection, sourceSection);
        }

        /// <summary>
        /// Copies the headers.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyHeaders(this Section destSection, Section sourceSection)
        {
            // CopyHeader handles each type, mirroring the source's link state and, when the source
            // has that header, replacing the destination header's content.
            CopyHeader(destSection, sourceSection, HeaderFooterType.First);
            CopyHeader(destSection, sourceSection, HeaderFooterType.Odd);
            CopyHeader(destSection, sourceSection, HeaderFooterType.Even);
            CopyHeader(destSection, sourceSection, HeaderFooterType.Primary);
        }

        /// <summary>
        /// Copies the footers.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyFooters(this Section destSection, Section sourceSection)
        {
            // This matches CopyHeaders type for type, using the footer versions of the link and
            // content calls.
            CopyFooter(destSection, sourceSection, HeaderFooterType.First);
            CopyFooter(destSection, sourceSection, HeaderFooterType.Odd);
            CopyFooter(destSection, sourceSection, HeaderFooterType.Even);
            CopyFooter(destSection, sourceSection, HeaderFooterType.Primary);
        }

        /// <summary>
        /// Copies the layout properties.
        /// </summary>
        /// <param name="destSection">The dest section.</param>
        /// <param name="sourceSection">The source section.</param>
        public static void CopyLayoutProperties(this Section destSection, Section sourceSection)
        {
            // Height and Width are copied as raw values, and the Landscape flag is set last.
            destSection.Page.Height = sourceSection.Page.Height;
            destSection.Page.Width = sourceSection.Page.Width;
            // All four margins and both header and footer offsets are copied, so the destination's
            // text area matches the source's.
            destSection.Margins.Top = sourceSection.Margins.Top;
            destSection.Margins.Left = sourceSection.Margins.Left;
            destSection.Margins.Right = sourceSection.Margins.Right;
            destSection.Margins.Bottom = sourceSection.Margins.Bottom;
            destSection.Margins.HeaderOffset = sourceSection.Margins.HeaderOffset;
            destSection.Margins.FooterOffset = sourceSection.Margins.FooterOffset;
            destSection.Page.Landscape = sourceSection.Page.Landscape;
        }

        /// <summary>
        /// Resets the page numbering.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void ResetPageNumbering(this Section section)
        {
            // Only continuation and format are reset; any first page number already set on the
            // section stays as it is.
            section.PageNumbering.ContinueNumbering = false;
            section.PageNumbering.NumberingFormat = NumberingFormat.Default;
        }

        /// <summary>
        /// Clears the headers.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void ClearHeaders(this Section section)
        {
            // Each ClearHeader call breaks that type's links in both directions and then empties
            // its content if the section has such a header.
            ClearHeader(section, HeaderFooterType.First);
            ClearHeader(section, HeaderFooterType.Odd);
            ClearHeader(section, HeaderFooterType.Even);
            ClearHeader(section, HeaderFooterType.Primary);
        }

        /// <summary>
        /// Clears the footers.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void ClearFooters(this Section section)
        {
            ClearFooter(section, HeaderFooterType.First);
            ClearFooter(section, HeaderFooterType.Odd);
            ClearFooter(section, HeaderFooterType.Even);
            ClearFooter(section, HeaderFooterType.Primary);
        }

        /// <summary>
        /// Links the headers to previous.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void LinkHeadersToPrevious(this Section section)
        {
            // This links all four header types of this section to the previous section's headers,
            // with no HasHeader check.
            section.LinkHeaderToPrevious(HeaderFooterType.First);
            section.LinkHeaderToPrevious(HeaderFooterType.Odd);
            section.LinkHeaderToPrevious(HeaderFooterType.Even);
            section.LinkHeaderToPrevious(HeaderFooterType.Primary);
        }

        /// <summary>
        /// Unlinks the headers from previous.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void UnlinkHeadersFromPrevious(this Section section)
        {
            // This unlinks all four types from the previous section, in the same fixed order.
            section.UnlinkHeaderFromPrevious(HeaderFooterType.First);
            section.UnlinkHeaderFromPrevious(HeaderFooterType.Odd);
            section.UnlinkHeaderFromPrevious(HeaderFooterType.Even);
            section.UnlinkHeaderFromPrevious(HeaderFooterType.Primary);
        }

        /// <summary>
        /// Unlinks the headers from next.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void UnlinkHeadersFromNext(this Section section)
        {
            // This unlinks all four types from the following section.
            section.UnlinkHeaderFromNext(HeaderFooterType.First);
            section.UnlinkHeaderFromNext(HeaderFooterType.Odd);
            section.UnlinkHeaderFromNext(HeaderFooterType.Even);
            section.UnlinkHeaderFromNext(HeaderFooterType.Primary);
        }

        /// <summary>
        /// Links the footers to previous.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void LinkFootersToPrevious(this Section section)
        {
            // This is the footer counterpart of LinkHeadersToPrevious, again covering all four
            // types.
            section.LinkFooterToPrevious(HeaderFooterType.First);
            section.LinkFooterToPrevious(HeaderFooterType.Odd);
            section.LinkFooterToPrevious(HeaderFooterType.Even);
            section.LinkFooterToPrevious(HeaderFooterType.Primary);
        }

        /// <summary>
        /// Unlinks the footers from previous.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void UnlinkFootersFromPrevious(this Section section)
        {
            // This unlinks all four footer types from the previous section.
            section.UnlinkFooterFromPrevious(HeaderFooterType.First);
            section.UnlinkFooterFromPrevious(HeaderFooterType.Odd);
            section.UnlinkFooterFromPrevious(HeaderFooterType.Even);
            section.UnlinkFooterFromPrevious(HeaderFooterType.Primary);
        }

        /// <summary>
        /// Unlinks the footers from next.
        /// </summary>
        /// <param name="section">The section.</param>
        public static void UnlinkFootersFromNext(this Section section)
        {
            // This unlinks all four footer types from the following section.
            section.UnlinkFooterFromNext(HeaderFooterType.First);
            section.UnlinkFooterFromNext(HeaderFooterType.Odd);
            section.UnlinkFooterFromNext(HeaderFooterType.Even);
            section.UnlinkFooterFromNext(HeaderFooterType.Primary);
        }

        /// <summary>
        /// Updates the headers.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="updateAction">The update action.</param>
        public static void UpdateHeaders(this Section section, Action<SubDocument> updateAction)
        {
            // UpdateHeader skips types the section does not have, so updateAction runs anywhere
            // from zero to four times, once per existing header, in this order.
            UpdateHeader(section, HeaderFooterType.First, updateAction);
            UpdateHeader(section, HeaderFooterType.Odd, updateAction);
            UpdateHeader(section, HeaderFooterType.Even, updateAction);
            UpdateHeader(section, HeaderFooterType.Primary, updateAction);
        }

        /// <summary>
        /// Updates the or create then update header.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="headerFooterType">Type of the header footer.</param>
        /// <param name="updateAction">The update action.</param>
        public static void UpdateOrCreateThenUpdateHeader(this Section section, HeaderFooterType headerFooterType,
            Action<SubDocument> updateAction)
        {
            // There is no HasHeader check here, unlike UpdateHeader, so the action runs for the
            // requested type whether or not the section had that header beforehand. Every
            // BeginUpdateHeader is paired with the EndUpdateHeader below on the same sub-document.
            var sd = section.BeginUpdateHeader(headerFooterType);
            updateAction(sd);
            section.EndUpdateHeader(sd);
        }

        /// <summary>
        /// Updates the footers.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="updateAction">The update action.</param>
        public static void UpdateFooters(this Section section, Action<SubDocument> updateAction)
        {
            // UpdateFooter skips missing footer types, so the action runs once for each footer the
            // section already has.
            UpdateFooter(section, HeaderFooterType.First, updateAction);
            UpdateFooter(section, HeaderFooterType.Odd, updateAction);
            UpdateFooter(section, HeaderFooterType.Even, updateAction);
            UpdateFooter(section, HeaderFooterType.Primary, updateAction);
        }

        /// <summary>
        /// Updates the or create then update footer.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="headerFooterType">Type of the header footer.</param>
        /// <param name="updateAction">The update action.</param>
        public static void UpdateOrCreateThenUpdateFooter(this Section section, HeaderFooterType headerFooterType,
            Action<SubDocument> updateAction)
        {
            // The footer sub-document is opened, passed to the action, and closed on the same
            // object.
            var sd = section.BeginUpdateFooter(headerFooterType);
            updateAction(sd);
            section.EndUpdateFooter(sd);
        }

        /// <summary>
        /// Tries the find in headers.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="tryFindInHeader">The try find in header.</param>
        /// <returns></returns>
        public static Option<T> TryFindInHeaders<T>(this Section section, Func<SubDocument, Option<T>> tryFindInHeader)
        {
            // The chain returns the first Some in the order First, Odd, Even, Primary, and later
            // types are searched only through lambdas. For example, a match in both Even and
            // Primary yields Even's result. If no type has a header, or the function returns None
            // for each one, the result is None.
            return
                section.TryFindInHeader(HeaderFooterType.First, tryFindInHeader)
                    .OrOption(() => section.TryFindInHeader(HeaderFooterType.Odd, tryFindInHeader))
                    .OrOption(() => section.TryFindInHeader(HeaderFooterType.Even, tryFindInHeader))
                    .OrOption(() => section.TryFindInHeader(HeaderFooterType.Primary, tryFindInHeader));
        }

        /// <summary>
        /// Tries the find in footers.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="tryFindInFooter">The try find in footer.</param>
        /// <returns></returns>
        public static Option<T> TryFindInFooters<T>(this Section section, Func<SubDocument, Option<T>> tryFindInFooter)
        {
            // This works the same way for footers: the first footer type, in fixed order, whose
            // search gives Some decides the result.
            return
                section.TryFindInFooter(HeaderFooterType.First, tryFindInFooter)
                    .OrOption(() => section.TryFindInFooter(HeaderFooterType.Odd, tryFindInFooter))
                    .OrOption(() => section.TryFindInFooter(HeaderFooterType.Even, tryFindInFooter))
                    .OrOption(() => section.TryFindInFooter(HeaderFooterType.Primary, tryFindInFooter));
        }

        /// <summary>
        /// Link state is mirrored for both directions before any content is touched. If the source
        /// has no header of this type, the method returns after that, and the destination's
        /// existing content is left unchanged.
        /// </summary>
        private static void CopyHeader(this Section destSection, Section sourceSection,
            HeaderFooterType headerFooterType)
        {
            if (sourceSection.IsHeaderLinkedToNext(headerFooterType))
                destSection.LinkHeaderToNext(headerFooterType);
            else
                destSection.UnlinkHeaderFromNext(headerFooterType);

            if (sourceSection.IsHeaderLinkedToPrevious(headerFooterType))
                destSection.LinkHeaderToPrevious(headerFooterType);
            else
                destSection.UnlinkHeaderFromPrevious(headerFooterType);

            if (!sourceSection.HasHeader(headerFooterType)) return;

            // Both sub-documents are opened here. They are ended below in reverse order, source
            // first and then destination.
            var destSubDocment = destSection.BeginUpdateHeader(headerFooterType);
            var sourceSubDocument = sourceSection.BeginUpdateHeader(headerFooterType);

            // The destination is emptied and the source range is inserted at position 0. Deleting
            // the whole range leaves a final paragraph that cannot be removed, so the inserted
            // content sits in front of it. That trailing empty paragraph is then deleted, so the
            // copy does not gain an extra blank line.
            destSubDocment.Delete(destSubDocment.Range);
            destSubDocment.InsertDocumentContent(destSubDocment.CreatePosition(0), sourceSubDocument.Range);
            destSubDocment.Delete(destSubDocment.Paragraphs.Last().Range);

            // The source is only read, but its BeginUpdateHeader still has to be closed by
            // EndUpdateHeader.
            sourceSection.EndUpdateHeader(sourceSubDocument);
            destSection.EndUpdateHeader(destSubDocment);
        }

        /// <summary>
        /// This follows the same steps as CopyHeader using the footer API: mirror the links, stop
        /// if the source lacks this footer, otherwise replace the content.
        /// </summary>
        private static void CopyFooter(this Section destSection, Section sourceSection,
            HeaderFooterType headerFooterType)
        {
            if (sourceSection.IsFooterLinkedToNext(headerFooterType))
                destSection.LinkFooterToNext(headerFooterType);
            else
                destSection.UnlinkFooterFromNext(headerFooterType);

            if (sourceSection.IsFooterLinkedToPrevious(headerFooterType))
                destSection.LinkFooterToPrevious(headerFooterType);
            else
                destSection.UnlinkFooterFromPrevious(headerFooterType);

            if (!sourceSection.HasFooter(headerFooterType)) return;

            // Both footers are open at the same time here, because the source range is read while
            // the destination is being edited.
            var destSubDocment = destSection.BeginUpdateFooter(headerFooterType);
            var sourceSubDocument = sourceSection.BeginUpdateFooter(headerFooterType);

            // As with headers, the leftover last paragraph is deleted after the source content is
            // inserted at the start.
            destSubDocment.Delete(destSubDocment.Range);
            destSubDocment.InsertDocumentContent(destSubDocment.CreatePosition(0), sourceSubDocument.Range);
            destSubDocment.Delete(destSubDocment.Paragraphs.Last().Range);

            sourceSection.EndUpdateFooter(sourceSubDocument);
            destSection.EndUpdateFooter(destSubDocment);
        }

        /// <summary>
        /// Links are broken in both directions before the content is deleted. The deletion goes
        /// through UpdateHeader, so a missing header is skipped and is not created.
        /// </summary>
        private static void ClearHeader(this Section section, HeaderFooterType headerFooterType)
        {
            section.UnlinkHeaderFromPrevious(headerFooterType);
            section.UnlinkHeaderFromNext(headerFooterType);
            UpdateHeader(section, headerFooterType, sd => sd.Delete(sd.Range));
        }

        /// <summary>
        /// Footers are cleared the same way: unlink from previous and next, then delete the whole
        /// range if the footer exists.
        /// </summary>
        private static void ClearFooter(this Section section, HeaderFooterType headerFooterType)
        {
            section.UnlinkFooterFromPrevious(headerFooterType);
            section.UnlinkFooterFromNext(headerFooterType);
            UpdateFooter(section, headerFooterType, sd => sd.Delete(sd.Range));
        }

        /// <summary>
        /// This guard is what lets UpdateHeaders and ClearHeader skip missing types. It is the only
        /// difference from UpdateOrCreateThenUpdateHeader.
        /// </summary>
        private static void UpdateHeader(this Section section, HeaderFooterType headerFooterType,
            Action<SubDocument> updateAction)
        {
            if (!section.HasHeader(headerFooterType)) return;
            UpdateOrCreateThenUpdateHeader(section, headerFooterType, updateAction);
        }

        /// <summary>
        /// This is the footer guard: without an existing footer of this type, the action is never
        /// invoked.
        /// </summary>
        private static void UpdateFooter(this Section section, HeaderFooterType headerFooterType,
            Action<SubDocument> updateAction)
        {
            if (!section.HasFooter(headerFooterType)) return;
            UpdateOrCreateThenUpdateFooter(section, headerFooterType, updateAction);
        }

        /// <summary>
        /// A missing header short-circuits to None without reaching the native model. Otherwise the
        /// shared helper is given a selector that reads the inner section's header collection.
        /// </summary>
        private static Option<T> TryFindInHeader<T>(
            this Section section,
            HeaderFooterType headerFooterType,
            Func<SubDocument, Option<T>> tryFindInHeader)
        {
            return !section.HasHeader(headerFooterType)
                ? Option<T>.None()
                : TryFindInHeaderOrFooter(
                    section,
                    headerFooterType,
                    tryFindInHeader,
                    ns => ns.InnerSection.Headers);
        }

        /// <summary>
        /// The shared search works through the native model. It picks the header or footer of the
        /// given type through the selector, wraps its piece table in a native sub-document, runs
        /// the caller's function on it, and releases the sub-document before returning the result.
        /// </summary>
        private static Option<T> TryFindInHeaderOrFooter<T>(
            this Section section,
            HeaderFooterType headerFooterType,
            Func<SubDocument, Option<T>> tryFindInHeaderOrFooter,
            Func<NativeSection, object> getHeadersOrFooters)
        {
            // The cast requires the Section to be the NativeSection implementation; any other
            // implementation throws InvalidCastException here.
            var nativeSection = (NativeSection) section;
            DevExpress.XtraRichEdit.Model.SectionHeaderFooterBase headerOrFooter =
                GetHeaderOrFooter<T>(getHeadersOrFooters(nativeSection), headerFooterType);
            // A null lookup means the collection has no entry of this type, and None is returned
            // before any sub-document is created.
            if (headerOrFooter == null) return Option<T>.None();
            // The sub-document is built over the header's or footer's piece table within the inner
            // section, so the search function sees only that header's or footer's content.
            var nativeSubDocument = nativeSection.Document.GetNativeSubDocument(headerOrFooter.PieceTable,
                nativeSection.InnerSection);
            var result = tryFindInHeaderOrFooter(nativeSubDocument);

            // The main document is read by name through GetInstancePropertyValue and used to
            // release the sub-document. This happens after the search function has already
            // produced its result.
            nativeSubDocument.GetInstancePropertyValue<NativeDocument>("MainDocument")
                .ReleaseNativeSubDocument(nativeSubDocument);

            return result;
        }

        private static DevExpress.XtraRichEdit.Model.SectionHeaderFooterBase GetHeaderOrFooter<T>(
            object headersOrFooters,
            HeaderFooterType headerFooterType)
        {
            // The section keeps at most one header (or footer) of each type; null when there is
            // none of the asked type.
            return ((System.Collections.IEnumerable) headersOrFooters)
                .OfType<DevExpress.XtraRichEdit.Model.SectionHeaderFooterBase>()
                .FirstOrDefault(headerOrFooter => headerOrFooter.Type == headerFooterType);
        }

        /// <summary>
        /// This is the footer counterpart of TryFindInHeader, sharing the same helper but selecting
        /// the inner section's Footers collection.
        /// </summary>
        private static Option<T> TryFindInFooter<T>(
            this Section section,
            HeaderFooterType headerFooterType,
            Func<SubDocument, Option<T>> tryFindInFooter)
        {
            return !section.HasFooter(headerFooterType)
                ? Option<T>.None()
                : section.TryFindInHeaderOrFooter(
                    headerFooterType,
                    tryFindInFooter,
                    ns => ns.InnerSection.Footers
                );
        }
    }
}
