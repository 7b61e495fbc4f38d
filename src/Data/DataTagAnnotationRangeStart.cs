/*
 * Opening marker of a data-tag annotation range in a Telerik RadDocument. It holds the anchor id,
 * data type, read-only flag and layer metadata, which are serialized with the document. It can
 * also read and rewrite the text between itself and its End marker. UpdateRangeText first tries to
 * replace the text of a single span that fills the range. Otherwise it inserts a new span after
 * the innermost directly nested range start and then deletes the old content up to that range's
 * end. These edits go through RadDocumentEditor while an undo group is open, and straight to the
 * document otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Common.TelerikExtensions;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Data
{
    public class DataTagAnnotationRangeStart : FieldRangeStartBase, IAnchorPresenter
    {
        /// <summary>
        /// TagIdRef is only an alias for AnchorRef. Only AnchorRef is marked for serialization.
        /// </summary>
        public string TagIdRef
        {
            get => AnchorRef;
            set => AnchorRef = value;
        }

        [XamlSerializable]
        public string AnchorRef { get; set; }

        [XamlSerializable]
        public DataType DataType { get; set; }

        [XamlSerializable]
        public bool IsReadOnly { get; set; }

        public bool IsStartAnnotation
        {
            get => true;
            set { }
        }

        public override AnnotationMarkerDeleteBehavior DeleteBehavior => AnnotationMarkerDeleteBehavior.NotifyAboutDelete;
        public override AnnotationMarkerDeleteBehavior BackspaceBehavior => AnnotationMarkerDeleteBehavior.NotifyAboutDelete;
        public override AnnotationMarkerDeleteBehavior DeleteSelectedBehavior => AnnotationMarkerDeleteBehavior.NotifyAboutDelete;
        public override bool IsCopyable => true;
        /// <summary>
        /// When read-only, positions inside the range are skipped. When editable, the position
        /// before the marker is skipped instead.
        /// </summary>
        public override bool SkipPositionsInRange => IsReadOnly;
        public override bool SkipPositionBefore => !IsReadOnly;

        [XamlCompositePropertySerializable]
        public List<LayerMetaData> LayerMetadata { get; set; } = new List<LayerMetaData>();

        protected override DocumentElement CreateNewElementInstance()
        {
            return new DataTagAnnotationRangeStart();
        }

        protected override void CopyContentFromOverride(DocumentElement fromElement)
        {
        }

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);

            var annotationRange = (DataTagAnnotationRangeStart)fromElement;
            AnchorRef = annotationRange.AnchorRef;
            IsReadOnly = annotationRange.IsReadOnly;
            DataType = annotationRange.DataType;
            // The cloned metadata goes into a new list, so the two markers never share one list
            // instance.
            LayerMetadata = new List<LayerMetaData>(annotationRange.LayerMetadata.Clone());
        }

        public override DocumentElement CreateDeepCopy()
        {
            var deepCopy = (DataTagAnnotationRangeStart)base.CreateDeepCopy();
            deepCopy.AnchorRef = AnchorRef;
            deepCopy.IsReadOnly = IsReadOnly;
            deepCopy.DataType = DataType;
            deepCopy.LayerMetadata = LayerMetadata.Clone().ToList();
            return deepCopy;
        }

        public void UpdateRangeText(string text)
        {
            // IsReadOnly is cleared for the duration of the edit and restored afterwards. Null or
            // empty text is replaced by a single space, so UpdateRangeText("") writes " " and the
            // range keeps at least one character.
            var isReadOnly = IsReadOnly;
            IsReadOnly = false;
            var newText = string.IsNullOrEmpty(text) ? " " : text;
            if (!TryUpdateAsSingleSpan(newText))
            {
                UpdateAsRange(newText);
            }
            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Takes the span of the first span box after the start position. It returns null when no
        /// span box follows.
        /// </summary>
        public Span GetRangeSpan()
        {
            Span tagValueSpan = null;
            var rangePosition = this.StartPos();
            if (rangePosition.MoveToNextSpanBox())
            {
                tagValueSpan = rangePosition.GetCurrentSpanBox().AssociatedSpan;
            }

            return tagValueSpan;
        }

        public string GetRangeText()
        {
            // Returns the text between the end of this marker and the start of its End marker.
            return GetRootDocument().GetText(this.EndPos(), End.StartPos());
        }

        /// <summary>
        /// Succeeds only when the inline right after this marker is a Span and the inline after
        /// that is this range's End. For example, [start][Span "12"][end] becomes [start][Span
        /// newText][end], and any other layout returns false.
        /// </summary>
        private bool TryUpdateAsSingleSpan(string newText)
        {
            var positionAfterAnnotationStart = GetPositionAfterRangeStartMarker();
            var span = positionAfterAnnotationStart.GetCurrentInline() as Span;
            if (span == null)
            {
                return false;
            }

            positionAfterAnnotationStart.MoveToNextInline();
            if (positionAfterAnnotationStart.GetCurrentInline() != End)
            {
                return false;
            }

            span.Text = newText;
            return true;
        }

        private DocumentPosition GetPositionAfterRangeStartMarker()
        {
            return this.EndPos();
        }

        private void UpdateAsRange(string newText)
        {
            var radDocument = GetRootDocument();
            // The end position is taken before the insert. The insert must run first, because the
            // delete then runs from the caret to that saved end.
            var (start, end) = GetTextContentLocation();
            InsertNewContent(radDocument, start, newText);
            RemoveOldContent(radDocument, end);
        }

        private (DocumentPosition, DocumentPosition) GetTextContentLocation()
        {
            // Content is placed inside the innermost range start that directly follows this one,
            // so new text lands within every directly nested range.
            var innestStart = GetMostNestedAnnotationRangeStart();
            var start = innestStart.EndPos();
            var end = innestStart.End.StartPos();
            return (start, end);
        }

        private AnnotationRangeStart GetMostNestedAnnotationRangeStart()
        {
            var current = (DocumentElement)this;
            // Walks next siblings for as long as they are range starts. For example, with this
            // marker, then start B, then a span, the walk stops at B.
            while (current.NextSibling is AnnotationRangeStart)
            {
                current = current.NextSibling;
            }

            return (AnnotationRangeStart)current;
        }

        private static void InsertNewContent(RadDocument document, DocumentPosition position, string text)
        {
            var span = new Span(text);
            // The new span takes its formatting from the first inline of the old content, but only
            // if that inline is a Span.
            TryCopyPropertiesFromFirstSpan(position, span);

            // The caret is anchored to the next formatting symbol here, and RemoveOldContent
            // releases that anchor before it deletes.
            document.CaretPosition.MoveToPosition(position);
            document.CaretPosition.AnchorToNextFormattingSymbol();
            // While an undo group is open, the insert is made through a RadDocumentEditor.
            // Otherwise it is made directly on the document.
            if (document.History.IsInUndoGroup)
            {
                new RadDocumentEditor(document).InsertInline(span);
            }
            else
            {
                document.InsertInline(span);
            }
        }

        private static void TryCopyPropertiesFromFirstSpan(DocumentPosition startPosition, Span textSpan)
        {
            var currentInline = startPosition.GetCurrentInline();
            if (!(currentInline is Span firstSpan))
            {
                return;
            }

            textSpan.CopyPropertiesFrom(firstSpan);
        }

        private static void RemoveOldContent(RadDocument document, DocumentPosition position)
        {
            // Deletes from the caret to the old content's end. Like the insert, it goes through
            // RadDocumentEditor only while an undo group is open.
            document.CaretPosition.RemoveAnchorFromNextFormattingSymbol();
            if (document.History.IsInUndoGroup)
            {
                new RadDocumentEditor(document).RemoveRange(document.CaretPosition, position);
            }
            else
            {
                document.DeleteRange(document.CaretPosition, position);
            }
        }
    }
}
