/*
 * Extension methods over the rich-edit Document that reach every part of it: the main body, text
 * boxes, and each section's headers and footers. Bookmark lookups search the main body and its
 * text boxes first, then section headers and footers. Collection methods gather bookmarks or
 * arbitrary values from all parts into one list. Update methods run a caller's action on each
 * sub-document, and header and footer edits always go through the WPF UI dispatcher. Caret-scoped
 * helpers bracket their work between BeginUpdateDocument and EndUpdateDocument on the caret's
 * sub-document. Further helpers merge touching selection ranges, find tables under selections and
 * batch style changes.
 */
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using DevExpress.XtraRichEdit.Internal;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static SuccincT.Options.OptionExtensions;
using static SuccincT.Options.OptionExtensionsForGeneralTypes;
using DocumentModel = DevExpress.XtraRichEdit.Model.DocumentModel;

namespace Common.DevExpressExtensions
{
    public static class DocumentExtensions
    {
        /// <summary>
        /// Reads the instance property named DocumentModel through the GetInstancePropertyValue
        /// helper; DocumentModelExtensions acts on the returned object.
        /// </summary>
        public static DocumentModel GetDocumentModel(this Document document)
        {
            return document.GetInstancePropertyValue<DocumentModel>("DocumentModel");
        }

        /// <summary>
        /// Same helper, reading the instance property named DocumentServer.
        /// </summary>
        public static InnerRichEditDocumentServer GetDocumentServer(this Document document)
        {
            return document.GetInstancePropertyValue<InnerRichEditDocumentServer>("DocumentServer");
        }

        /// <summary>
        /// Searches the main body first, then each section's headers and footers in order. The
        /// first part that yields a bookmark ends the search, so a later bookmark with the same
        /// name is never reached.
        /// </summary>
        public static Option<Bookmark> TryFindBookmark(this Document document, string bookmarkName)
        {
            return document.TryFind(d => TryFindBookmark(d, bookmarkName));
        }

        public static IReadOnlyCollection<Bookmark> GetAllBookmarks(this Document document)
        {
            // Result order is header bookmarks, footer bookmarks, bookmarks in the main body's
            // text boxes, then the main body's own bookmarks.
            return
                GetBookmarksFromHeaders(document)
                    .Concat(document.GetBookmarksFromFooters())
                    .Concat(document.GetTextBoxesBookmarks())
                    .Concat(document.Bookmarks)
                    .ToReadOnly();
        }

        /// <summary>
        /// This filter and the two below work on the full set from GetAllBookmarks, so matching
        /// bookmarks in headers, footers and text boxes are included.
        /// </summary>
        public static IReadOnlyCollection<Bookmark> GetAllContentBookmarks(this Document document)
        {
            return
                document.GetAllBookmarks()
                        .Where(b => b.IsContentBookmark())
                        .ToReadOnly();
        }

        public static IReadOnlyCollection<Bookmark> GetAllAnchorBookmarks(this Document document)
        {
            return
                document.GetAllBookmarks()
                        .Where(b => b.IsAnchorBookmark())
                        .ToReadOnly();
        }

        public static IReadOnlyCollection<Bookmark> GetAllSuppressionBookmarks(this Document document)
        {
            return
                document.GetAllBookmarks()
                        .Where(b => b.IsSuppressionBookmark())
                        .ToReadOnly();
        }

        /// <summary>
        /// The whole update, including the main body, text boxes, headers and footers, runs through
        /// the WPF dispatcher. A None for shouldShowCodes leaves each field's ShowCodes as it is.
        /// </summary>
        public static void UpdateAllFieldsInUiThread(this Document document, Option<bool> shouldShowCodes)
        {
            UpdateDocumentInUiThread(
                document,
                sd => UpdateFields(sd, shouldShowCodes)
            );
        }

        /// <summary>
        /// Same work as UpdateAllFieldsInUiThread, but only the header and footer pass is
        /// dispatched; the main body and its text boxes are updated on the calling thread.
        /// </summary>
        public static void UpdateAllFields(this Document document, Option<bool> shouldShowCodes)
        {
            UpdateDocument(
                document,
                sd => UpdateFields(sd, shouldShowCodes)
            );
        }

        public static void UpdateDocumentInUiThread(this Document document, Action<SubDocument> updateAction)
        {
            // Dispatcher.Invoke blocks until the action finishes, and when called from the UI
            // thread itself it runs the action directly.
            Application.Current.Dispatcher.Invoke(() => UpdateDocument(document, updateAction));
        }

        public static void UpdateDocument(this Document document, Action<SubDocument> updateAction)
        {
            // The main body comes first, then headers and footers; UpdateSubDocument reaches the
            // text boxes inside each part recursively.
            document.UpdateSubDocument(updateAction);
            document.UpdateHeadersAndFooters(updateAction);
        }

        public static IReadOnlyCollection<T> GetFromDocument<T>(this Document document, Func<SubDocument, IEnumerable<T>> get)
        {
            // Results are ordered as the main body, its text boxes, then each section's header
            // results followed by its footer results.
            var results = new List<T>();
            results.AddRange(GetFromSubDocument(document, get));
            results.AddRange(GetFromHeadersAndFooters(document, get));
            return results;
        }

        public static void UpdateCurrentSubDocument(this Document document, Action<SubDocument> updateAction)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // BeginUpdateDocument on the caret position yields the sub-document the caret is
                // in, and EndUpdateDocument must receive that same object.
                var subDocument = document.CaretPosition.BeginUpdateDocument();
                updateAction(subDocument);
                document.CaretPosition.EndUpdateDocument(subDocument);
            });
        }

        public static T GetFromCurrentSubDocument<T>(this Document document, Func<SubDocument, T> get)
        {
            // Works like UpdateCurrentSubDocument but hands the function's result back from the UI
            // thread.
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var subDocument = document.CaretPosition.BeginUpdateDocument();
                var result = get(subDocument);
                document.CaretPosition.EndUpdateDocument(subDocument);
                return result;
            });
        }

        public static IReadOnlyCollection<DocumentRange> GetMergedSelectionRanges(this Document document)
        {
            // With zero or one selection there is nothing to merge, so the selections are returned
            // as they are (an empty list for zero).
            if (document.Selections.Count <= 1)
            {
                return document.Selections.ToList();
            }

            var mergedRanges = new List<DocumentRange>();
            // Sorting by normalized start lets a single pass join neighbouring ranges.
            var selectionRanges = document.GetOrderedSelectionRanges();
            var rangeStart = selectionRanges[0].NormalizedStart;
            var rangeEnd = selectionRanges[0].NormalizedEnd;

            foreach (var selectionRange in selectionRanges.Skip(1))
            {
                // A range is joined only when it starts exactly where the running range ends.
                // Example: selections 0–5, 5–9 and 12–15 emit a range from 0 of length 9 when 12
                // differs from 9, and after the loop a range from 12 of length 3.
                if (rangeEnd != selectionRange.NormalizedStart)
                {
                    mergedRanges.Add(document.CreateRange(rangeStart, rangeEnd.ToInt() - rangeStart.ToInt()));
                    rangeStart = selectionRange.NormalizedStart;
                }
                rangeEnd = selectionRange.NormalizedEnd;
            }

            // The loop never emits the last running range, so it is added here.
            mergedRanges.Add(document.CreateRange(rangeStart, rangeEnd.ToInt() - rangeStart.ToInt()));
            return mergedRanges;
        }

        /// <summary>
        /// The cast requires every selection to be a NativeDocumentRange, which exposes
        /// NormalizedStart and NormalizedEnd; any other type throws InvalidCastException.
        /// </summary>
        public static IList<NativeDocumentRange> GetOrderedSelectionRanges(this Document document)
        {
            return
                document.Selections.Cast<NativeDocumentRange>()
                        .OrderBy(sr => sr.NormalizedStart)
                        .ToList();
        }

        public static bool HasEmptySelection(this Document document)
        {
            // A single selection counts as empty when its start equals its end; two or more
            // selections are never reported empty, even if each one is a caret.
            switch (document.Selections.Count)
            {
                case 0:
                    return true;

                case 1:
                    return document.Selections.Single().IsEmptySelectionRange();

                default:
                    return false;
            }
        }

        public static IEnumerable<Table> GetTablesFromSelection(this Document document)
        {
            // Each selection is looked up by its end position, and a position outside any table
            // gives null through ?. before being dropped. ToList makes the lookups run inside the
            // dispatcher call while the caret's sub-document is open. Where and Distinct run
            // afterwards, and Distinct keeps one entry when several selections fall in the same
            // table.
            return
                document.GetFromCurrentSubDocument(sd =>
                        document.Selections
                            .Select(sr => sd.TryGetTableCell(sr.End.ToInt())?.Table)
                            .ToList()
                    )
                    .Where(t => t != null)
                    .Distinct();
        }

        public static void ChangeStylesInEfficientWay(this Document document, Action<Document> changeStyles)
        {
            // Paragraph and character updates are opened over the whole document range and closed
            // in reverse order, so changeStyles runs inside both batches.
            var paragraphProperties = document.BeginUpdateParagraphs(document.Range);
            var characterProperties = document.BeginUpdateCharacters(document.Range);
            changeStyles(document);
            document.EndUpdateCharacters(characterProperties);
            document.EndUpdateParagraphs(paragraphProperties);
        }

        private static Option<T> TryFind<T>(this Document document, Func<SubDocument, Option<T>> tryFindInDocumentPart)
        {
            // The document itself serves as the main-body SubDocument. The header and footer
            // search runs only if that search yields None, and it stops at the first section that
            // finds a value.
            return tryFindInDocumentPart(document)
                .OrOption(() =>
                {
                    foreach (var section in document.Sections)
                    {
                        var bookmark =
                            section.TryFindInHeaders(tryFindInDocumentPart)
                                .OrOption(() => section.TryFindInFooters(tryFindInDocumentPart));
                        if (bookmark.HasValue)
                        {
                            return bookmark;
                        }
                    }
                    return Option<T>.None();
                });
        }

        private static Option<Bookmark> TryFindBookmark(SubDocument document, string bookmarkName)
        {
            // A missing name makes the indexer yield null, which ToOption turns into None and
            // which starts the text-box search. Each text box is searched with this same method,
            // so bookmarks in nested text boxes are found too.
            return
                document.Bookmarks[bookmarkName].ToOption().OrOption(() =>
                {
                    foreach (var textBox in document.GetTextBoxes())
                    {
                        var bookmark = TryFindBookmark(textBox.Document, bookmarkName);
                        if (bookmark.HasValue)
                        {
                            return bookmark;
                        }
                    }
                    return Option<Bookmark>.None();
                });
        }

        private static IEnumerable<Bookmark> GetBookmarksFromHeaders(this Document document)
        {
            // Each section contributes its header bookmarks plus those in the header's text boxes.
            // Choose drops the sections where TryFindInHeaders yields None, and SelectMany
            // flattens the rest.
            return
                document.Sections
                    .Select(s => s.TryFindInHeaders(sd => (sd.Bookmarks.Concat(sd.GetTextBoxesBookmarks())).ToOption()))
                    .Choose()
                    .SelectMany(bc => bc);
        }

        private static IEnumerable<Bookmark> GetBookmarksFromFooters(this Document document)
        {
            // Mirrors GetBookmarksFromHeaders for footers.
            return
                document.Sections
                    .Select(s => s.TryFindInFooters(sd => (sd.Bookmarks.Concat(sd.GetTextBoxesBookmarks())).ToOption()))
                    .Choose()
                    .SelectMany(bc => bc);
        }

        private static void UpdateFields(SubDocument document, Option<bool> shouldShowCodes)
        {
            // The names of bookmarks inside each field's range are recorded before any update, so
            // they can be recreated afterwards if updating the fields removes them.
            var fieldBookmarkAssociations =
                document.Fields
                    .ToDictionary(f => f, f => document.Bookmarks.Get(f.Range).Select(b => b.Name).ToList());

            foreach (var field in document.Fields)
            {
                // Applied only when shouldShowCodes holds a value.
                shouldShowCodes.MatchExec(v => field.ShowCodes = v);
            }
            document.Fields.Update();

            document.BeginUpdate();
            foreach (var (field, bookmarkNames) in fieldBookmarkAssociations)
            {
                foreach (var bookmarkName in bookmarkNames)
                {
                    // A recorded name that no longer resolves after the first Update is recreated
                    // over the field's new result range; names that still exist are left alone.
                    if (document.Bookmarks[bookmarkName] == null)
                    {
                        document.Bookmarks.Create(field.ResultRange, bookmarkName);
                    }
                }
            }
            // Fields are updated again once the recorded bookmarks exist again, still inside the
            // BeginUpdate/EndUpdate batch.
            document.Fields.Update();
            document.AddPlaceholderToMissingFieldValues();
            document.EndUpdate();
        }

        private static void UpdateSubDocument(this SubDocument document, Action<SubDocument> updateAction)
        {
            // The action runs on this part before its text boxes, and the recursion reaches text
            // boxes nested inside text boxes.
            updateAction(document);
            foreach (var textBox in document.GetTextBoxes())
            {
                textBox.Document.UpdateSubDocument(updateAction);
            }
        }

        private static void UpdateHeadersAndFooters(this Document document, Action<SubDocument> updateAction)
        {
            // Header and footer updates always go through the dispatcher, even when UpdateDocument
            // is called off the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (var section in document.Sections)
                {
                    section.UpdateHeaders(sd => sd.UpdateSubDocument(updateAction));
                    section.UpdateFooters(sd => sd.UpdateSubDocument(updateAction));
                }
            });
        }

        private static IEnumerable<T> GetFromSubDocument<T>(SubDocument document, Func<SubDocument, IEnumerable<T>> get)
        {
            // The sequence is lazy; callers in this class materialize it with AddRange.
            return get(document).Concat(document.GetFromTextBoxes(get));
        }

        private static IEnumerable<T> GetFromHeadersAndFooters<T>(Document document, Func<SubDocument, IEnumerable<T>> get)
        {
            var results = new List<T>();
            foreach (var section in document.Sections)
            {
                // A section whose header lookup yields None contributes nothing, through OrValue
                // with an empty sequence.
                results.AddRange(section.TryFindInHeaders(sd => GetFromSubDocument(sd, get).ToOption()).OrValue(Enumerable.Empty<T>()));
                results.AddRange(section.TryFindInFooters(sd => GetFromSubDocument(sd, get).ToOption()).OrValue(Enumerable.Empty<T>()));
            }
            return results;
        }

        private static bool IsEmptySelectionRange(this DocumentRange selectionRange)
            => selectionRange.Start == selectionRange.End;
    }
}
