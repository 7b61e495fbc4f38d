/*
 * Extension methods over a rich-edit SubDocument that list text-box shapes, collect items such as
 * bookmarks from inside text boxes, find a table cell near a position, and put a placeholder into
 * empty results of bookmark-referencing fields. Collecting from text boxes walks the model
 * PieceTable runs and keeps the drawing-object runs. Each run becomes an API DrawingObject through
 * a NativeDrawingObjectFactory whose type and Create method are found by reflection in the API
 * assembly. Only TextBox objects that have text contribute: the caller's selector gets each box's
 * nested Document, and the results are joined in run order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Constants;
using Common.Extensions;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using SuccincT.Options;
using DrawingObjectContainerRun = DevExpress.XtraRichEdit.Model.DrawingObjectContainerRun;
using IDrawingObject = DevExpress.XtraRichEdit.Model.IDrawingObject;
using PieceTable = DevExpress.XtraRichEdit.Model.PieceTable;

namespace Common.DevExpressExtensions
{
    public static class SubDocumentExtensions
    {
        /// <summary>
        /// Joined with a bare class name to build the full type names looked up in the API
        /// assembly.
        /// </summary>
        private const string ApiNamespace = "DevExpress.XtraRichEdit.API.Native.Implementation.";

        private static readonly Assembly ApiAssembly = typeof(NativeSubDocument).Assembly;
        /// <summary>
        /// Assembly.GetType returns null for a name it cannot find, so a missing factory type
        /// surfaces only when Activator tries to create the factory, not during type
        /// initialization.
        /// </summary>
        private static readonly Type NativeDrawingObjectFactoryType = ApiAssembly.GetType(ApiNamespace + "NativeDrawingObjectFactory");
        private static readonly Type NativeShapeType = ApiAssembly.GetType(ApiNamespace + "NativeShape");


        /// <summary>
        /// Each text-box shape is mapped to its TextBox through GetTextBox; the sequence is lazy,
        /// so shapes are read only when it is enumerated.
        /// </summary>
        public static IEnumerable<TextBox> GetTextBoxes(this SubDocument document) =>
            document.GetTextBoxShapes().Select(s => s.GetTextBox());

        public static IEnumerable<Shape> GetTextBoxShapes(this SubDocument document)
        {
            return document.Shapes.Where(s => s.IsTextBox());
        }

        public static IEnumerable<Bookmark> GetTextBoxesBookmarks(this SubDocument document)
        {
            return document.GetFromTextBoxes(sd => sd.Bookmarks);
        }

        public static IEnumerable<T> GetFromTextBoxes<T>(this SubDocument document, Func<SubDocument, IEnumerable<T>> get)
        {
            // The cast throws InvalidCastException for a SubDocument that is not a
            // NativeSubDocument; the factory and its Create method are built once and reused for
            // every run.
            NativeSubDocument nSub = (NativeSubDocument)document;
            (object drawingObjectFactory, MethodInfo createDrawingObject) = GetDrawingObjectFactoryWithCreateDrawingObject(nSub);

            // The model PieceTable is read by property name through the GetInstancePropertyValue
            // helper.
            IReadOnlyList<DrawingObjectContainerRun> shapeRuns = GetShapeRuns(nSub.GetInstancePropertyValue<PieceTable>(nameof(PieceTable)));
            int shapeRunCount = shapeRuns.Count;
            List<T> allResults = new List<T>();

            for (int shapeIndex = 0; shapeIndex < shapeRunCount; shapeIndex++)
            {
                var drawingObject = shapeRuns[shapeIndex].DrawingObject;
                // Note: there is also `public DrawingObject Create(IDrawingObject modelObject)` instance method in NativeDrawingObjectFactory class, but that one is internal for some reason and we therefore cannot use it
                DrawingObject nativeDrawingObject = (DrawingObject)createDrawingObject.Invoke(drawingObjectFactory, new object[] { drawingObject, null });
                // Shapes without text are skipped; for each remaining text box, the selector
                // receives the box's own SubDocument, for example to read its Bookmarks.
                if (nativeDrawingObject.Type == ShapeType.TextBox && nativeDrawingObject.ShapeFormat.HasText)
                {
                    allResults.AddRange(@get(nativeDrawingObject.ShapeFormat.TextBox.Document));
                }
            }

            // The results are gathered into a list, so all selector output is produced before the
            // method returns.
            return allResults;
        }

        /// <summary>
        /// Returns null when neither the position nor the one before it lies in a table. Example:
        /// for a table that ends just before position 10, index 10 finds no cell, so index 9 is
        /// tried and that cell is returned.
        /// </summary>
        public static TableCell TryGetTableCell(this SubDocument document, int positionIndex)
        {
            // first possible position of table is 1 (beginning of subdocument)
            if (positionIndex is 0)
                return document.Tables.GetTableCell(document.CreatePosition(positionIndex));

            // we need to handle a situation when "position index" is on the edge of table and therefore the position object is not in the range of table.
            // this is actually a bit fuzzy situation, but we just want to know about a table in the vicinity of the position (not, necessarily, exactly at the position).
            if (
                document.Tables.GetTableCell(document.CreatePosition(positionIndex)) is { } tableCell)
                return tableCell;
            return document.Tables.GetTableCell(document.CreatePosition(positionIndex - 1));
        }

        public static Option<TableCell> TryGetTableCell(this SubDocument document, DocumentPosition position)
        {
            TableCell tableCell = document.Tables.GetTableCell(position);
            // Wraps the possibly null lookup in an Option, so callers test for None instead of
            // null.
            return tableCell == null ? Option<TableCell>.None() : tableCell.ToOption();
        }

        public static void AddPlaceholderToMissingFieldValues(this SubDocument document)
        {
            foreach (Field field in document.Fields)
            {
                string code = document.GetText(field.CodeRange);
                // The field type is the first space-separated word of the trimmed code, and it
                // must appear in FieldCodes.FieldsReferencingBookmarks; fields of other types are
                // skipped.
                if (code == null || !FieldCodes.FieldsReferencingBookmarks.Contains(code.Trim().Split(' ')[0])) continue;

                string insertedFieldValues = document.GetText(field.ResultRange);
                // Only a null or empty result gets the fixed placeholder text at its start; fields
                // that already show text are left untouched.
                if (string.IsNullOrEmpty(insertedFieldValues))
                {
                    document.InsertText(field.ResultRange.Start, "@!");
                }
            }
        }

        /// <summary>
        /// Builds the factory from the sub-document and a null second constructor argument, then
        /// finds by reflection its Create overload that takes an IDrawingObject and a NativeShape.
        /// </summary>
        private static (object drawingObjectFactory, MethodInfo createDrawingObject) GetDrawingObjectFactoryWithCreateDrawingObject(NativeSubDocument nativeSubDocument)
        {
            var drawingObjectFactory = Activator.CreateInstance(NativeDrawingObjectFactoryType, nativeSubDocument, null);
            var createDrawingObject = drawingObjectFactory.GetInstanceMethod("Create", typeof(IDrawingObject), NativeShapeType);
            return (drawingObjectFactory, createDrawingObject);
        }

        /// <summary>
        /// Scans every run of the PieceTable in order and keeps only drawing-object container runs,
        /// so the returned list follows document order.
        /// </summary>
        private static IReadOnlyList<DrawingObjectContainerRun> GetShapeRuns(PieceTable pieceTable)
        {
            var result = new List<DrawingObjectContainerRun>();
            var innerList = pieceTable.Runs.InnerList;
            int length = innerList.Count;
            for (int i = 0; i < length; i++)
            {
                if (innerList[i] is DrawingObjectContainerRun drawingObjectRun)
                    result.Add(drawingObjectRun);
            }
            return result;
        }
    }

    /// <summary>
    /// Holds a single predicate that treats the cast value and None alike as border styles that
    /// draw no line.
    /// </summary>
    public static class TableBorderLineStyleExtensions
    {
        /// <summary>
        /// NOTE: implied expression: lineless = (border.Style == -1/TableBorderLineStyle.LargeGap || border.Style == TableBorderLineStyle.None);
        /// <br/> See: DevExpress.XtraRichEdit.API.Implementation.NativeTablePropertiesBase.CorrectTableBordersStyle()
        /// </summary>
        public static bool IsLineless(this TableBorderLineStyle tableBorderLineStyle) =>
            tableBorderLineStyle == (TableBorderLineStyle)(-1) || tableBorderLineStyle == TableBorderLineStyle.None;
    }
}
