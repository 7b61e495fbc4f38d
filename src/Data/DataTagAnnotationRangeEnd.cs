/*
 * Closing marker of a data-tag annotation range in a Telerik RadDocument. It carries the tag id,
 * data type and read-only flag, and hands them on whenever the editor creates the matching start
 * marker, copies properties from another end marker, or makes a deep copy. Its delete-behavior
 * overrides decide how removing the marker is reported.
 */
using Common.Extensions;
using System.Collections.Generic;
using Data.Enums;
using Data.Interfaces;
using Telerik.Windows.Documents.Model;

namespace Data
{
    public class DataTagAnnotationRangeEnd : FieldRangeEndBase, IAnchorPresenter
    {
        [XamlSerializable]
        public string TagIdRef { get; set; }

        [XamlSerializable]
        public DataType DataType { get; set; }

        [XamlSerializable]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Always false, which marks this as the end of the range. The setter ignores its input.
        /// </summary>
        public bool IsStartAnnotation
        {
            get => false;
            set { }
        }

        public override AnnotationMarkerDeleteBehavior DeleteBehavior => AnnotationMarkerDeleteBehavior.NotifyAboutDelete;
        public override AnnotationMarkerDeleteBehavior BackspaceBehavior => AnnotationMarkerDeleteBehavior.NotifyAboutNeighbourDelete;
        public override AnnotationMarkerDeleteBehavior DeleteSelectedBehavior => AnnotationMarkerDeleteBehavior.NotifyAboutDelete;
        public override bool IsCopyable => true;
        /// <summary>
        /// The position before this marker is skipped while the range is read-only or in
        /// review-report mode.
        /// </summary>
        public override bool SkipPositionBefore => IsReadOnly || ReviewReportMode;

        public bool ReviewReportMode { get; set; }

        public List<LayerMetaData> LayerMetadata { get; set; }


        public DataTagAnnotationRangeEnd()
        {
        }

        public DataTagAnnotationRangeEnd(string tagIdRef): this() 
        {
            TagIdRef = tagIdRef;
        }

        /// <summary>
        /// The start marker gets this marker's tag id as its AnchorRef, along with the same data
        /// type and read-only flag, so both ends of the range agree.
        /// </summary>
        protected override AnnotationRangeStart CreateRangeStartInstance()
        {
            return new DataTagAnnotationRangeStart
            {
                AnchorRef = TagIdRef,
                DataType = DataType,
                IsReadOnly = IsReadOnly
            };
        }

        protected override void CopyContentFromOverride(DocumentElement fromElement)
        {
        }

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);

            // The cast requires fromElement to be a DataTagAnnotationRangeEnd. Any other element
            // type throws InvalidCastException.
            var annotationRangeEndInline = ((DataTagAnnotationRangeEnd)fromElement);
            TagIdRef = annotationRangeEndInline.TagIdRef;
            IsReadOnly = annotationRangeEndInline.IsReadOnly;
            DataType = annotationRangeEndInline.DataType;

        }

        protected override DocumentElement CreateNewElementInstance()
        {
            return new DataTagAnnotationRangeEnd();
        }

        public override DocumentElement CreateDeepCopy()
        {
            // The element returned by the base copy is cast back to this type, and the tag id,
            // read-only flag and data type are then set on it.
            var deepCopy = base.CreateDeepCopy();

            ((DataTagAnnotationRangeEnd) deepCopy).TagIdRef = TagIdRef;
            ((DataTagAnnotationRangeEnd) deepCopy).IsReadOnly = IsReadOnly;
            ((DataTagAnnotationRangeEnd) deepCopy).DataType = DataType;

            return deepCopy;
        }
    }
}
