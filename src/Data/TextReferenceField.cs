using Telerik.Windows.Documents.Model;
using Data.Services;

namespace Data
{
    /// <summary>
    /// Represents a reference field.
    /// </summary>
    public sealed class TextReferenceField : ReferenceField
    {
        /// <summary>
        /// Contains the unique field type name.
        /// </summary>
        private const string TypeName = "TREF";

        /// <summary>
        /// Contains the unique field type name.
        /// </summary>
        public override string FieldTypeName => TypeName;
 

        /// <summary>
        /// Handles the execution of the <see cref="TextReferenceField"/> class constructor.
        /// </summary>
        static TextReferenceField()
        {
            // Registers the new field type in the field factory. It provides the unique field type name and the delegate, which creates a new field instance.
            CodeBasedFieldFactory.RegisterFieldType(TypeName, () => new TextReferenceField());
        }

        /// <summary>
        /// Gets the copy of the field result content. This includes the field first separator and the field second separator if presents as well as the field result content.
        /// In case any of the mentioned fragments is missing, null is returned.
        /// </summary>
        /// <returns>Returns the copy of the field result content.</returns>
        protected override DocumentFragment GetResultFragment()
        {
            // The base fragment is turned into a document so tag annotation ranges can be removed
            // before the result is shown; the referenced text keeps its content but loses its
            // tags.
            var fragment = base.GetResultFragment();
            if (fragment == null)
            {
                return null;
            }

            var doc = fragment.ToDocument();
            DataTagAnnotationRangeRemovalService.RemoveFromDocument(doc);
            // Removing annotations can leave adjacent spans with identical styles, so they are
            // merged to keep the result compact.
            doc.MergeSpansWithSameStyles();
            // The selection is reset to the whole document so the copy takes every element and
            // nothing left from an earlier selection.
            doc.Selection.Clear();
            doc.Selection.AddDocumentElementToSelection(doc);
            return doc.Selection.CopySelectedDocumentElements(false);
        }

        /// <summary>
        /// Creates new instance of the TextReferenceField class.
        /// </summary>
        /// <returns>Returns the new instance of the TextReferenceField class.</returns>
        public override Field CreateInstance()
        {
            // Gives the field factory a fresh instance of this type, matching the delegate
            // registered in the static constructor.
            return new TextReferenceField();
        }
    }
}
