/*
 * Answers document-variable requests by finding the bookmark named by the variable and returning
 * either its text or the number of the page it lies on. The sender supplies the document and its
 * layout. The bookmark's sub-document type is mapped to a layout element type so the bookmark can
 * be found in the layout. A temporary PAGE field then produces the formatted page number.
 */
using System;
using Common.DevExpressExtensions;
using Common.Extensions;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Layout;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Options;
using LayoutType = DevExpress.XtraRichEdit.API.Layout.LayoutType;

namespace Data
{
    public static class EditorHandlers
    {
        /// <summary>
        /// Expects exactly one argument, TextRef or PageRef, which is trimmed and compared
        /// case-insensitively. For any other option neither branch runs, and this method leaves
        /// Handled untouched.
        /// </summary>
        public static void EditorOnCalculateDocumentVariable(
            object sender,
            CalculateDocumentVariableEventArgs e)
        {
            (Document document, DocumentLayout documentLayout) = GetDocumentWithDocumentLayout(sender);
            if(e.Arguments.Count != 1)
            {
                // A wrong argument count is marked handled without setting any value.
                e.Handled = true;
                return;
            }

            if(!document.TryFindBookmark(e.VariableName).Match(out Bookmark bookmark))
            {   // see technote: https://www.devexpress.com/Support/Center/Question/Details/S53784/richeditdocumentserver-with-bookmark-calculatedocumentvariable
                // When the bookmark is missing, this fixed marker string is returned instead of
                // bookmark content.
                e.Value = @"@!";
                e.Handled = true;
                return;
            }

            var option = e.Arguments[0].Value.Trim();
            if(string.Equals(option, "TextRef", StringComparison.OrdinalIgnoreCase))
            {
                var textSubDocument = bookmark.Range.BeginUpdateDocument();
                e.Value = textSubDocument.GetText(bookmark.Range);
                bookmark.Range.EndUpdateDocument(textSubDocument);
                e.Handled = true;
            }
            else if(string.Equals(option, "PageRef", StringComparison.OrdinalIgnoreCase))
            {
                var textSubDocument = bookmark.Range.BeginUpdateDocument();
                var subDocumentType = ToLayoutElementType(textSubDocument.GetSubDocumentType());

                // Looks up the layout element at the bookmark's start, and at its end only if the
                // start has none. If both are null, the value stays unset but the request is still
                // marked handled.
                var bookmarkElement =
                    documentLayout.GetElement(bookmark.Range.Start, subDocumentType) ??
                    documentLayout.GetElement(bookmark.Range.End, subDocumentType);
                if(bookmarkElement != null)
                {
                    var page = documentLayout.GetPage(
                        documentLayout.GetPageIndex(bookmarkElement));
                    // The field is placed at the start of the page's main content so it evaluates
                    // to that page's number. It is deleted once its result is read, so the
                    // document is left unchanged.
                    var fieldPosition = textSubDocument.CreatePosition(page.MainContentRange.Start);
                    var pageNumberField = textSubDocument.Fields.Create(fieldPosition, "PAGE");
                    pageNumberField.Update();          // if not called, Field.ResultRange will be incorrect

                    e.Value = textSubDocument.GetText(pageNumberField.ResultRange);
                    textSubDocument.Delete(pageNumberField.Range);
                }

                bookmark.Range.EndUpdateDocument(textSubDocument);
                e.Handled = true;
            }
        }

        private static (Document ducument, DocumentLayout documentLayout) GetDocumentWithDocumentLayout(
            object sender)
        {
            if(sender is RichEditControl control)
            {
                return (control.Document, control.DocumentLayout);
            }
            if(sender is RichEditDocumentServer server)
            {
                return (server.Document, server.DocumentLayout);
            }
            throw new InvalidOperationException($"Unknown '{sender.GetType().Name}' sender type");
        }

        /// <summary>
        /// Decides where in the layout the bookmark is searched; for example, a bookmark inside a
        /// header is looked up as a Header element. Any unlisted sub-document type throws.
        /// </summary>
        private static LayoutType ToLayoutElementType(SubDocumentType subDocumentType)
        {
            switch(subDocumentType)
            {
                case SubDocumentType.Main:
                    return LayoutType.PageArea;
                case SubDocumentType.Header:
                    return LayoutType.Header;
                case SubDocumentType.Footer:
                    return LayoutType.Footer;
                case SubDocumentType.TextBox:
                    return LayoutType.TextBox;
                case SubDocumentType.Footnote:
                    return LayoutType.FootnoteContentElement;
                case SubDocumentType.EndNote:
                    return LayoutType.EndNoteContentElement;
                case SubDocumentType.Comment:
                    return LayoutType.Comment;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown '{subDocumentType}' sub-document type");
            }
        }
    }
}
