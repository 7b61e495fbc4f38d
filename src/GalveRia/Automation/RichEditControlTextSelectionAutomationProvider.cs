/*
 * Supplies UI Automation text-range data for a RichEditControlEx: the text of one fixed document
 * range and on-screen rectangles for the current selection or caret. Rectangles go from layout
 * positions to page-relative ones, are converted to pixels, are shifted by the first visible
 * page's bounds, and are flattened into x, y, width, height quadruples. Caret data comes from a
 * non-public CaretPosition property read by reflection. The remaining ITextRangeProvider members
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Layout;
using GalveRia.CustomRichEditControl;

namespace GalveRia.Automation
{
   public sealed class RichEditControlTextSelectionAutomationProvider : ITextRangeProvider
   {
      private readonly RichEditControlEx _owner;
      private readonly DocumentRange _documentRange;

      public RichEditControlTextSelectionAutomationProvider(RichEditControlEx owner, DocumentRange documentRange)
      {
         _owner = owner;
         _documentRange = documentRange;
      }

      /// <summary>
      /// Uses the owner's live selections, not _documentRange, so the rectangles follow whatever is
      /// selected at call time.
      /// </summary>
      public double[] GetBoundingRectangles()
      {
         CaretPosition caretPosition = GetCaretPosition(_owner.ActiveView);
         Rectangle pageBounds = GetPageBounds();

         if (_owner.Document.Selection.Length != 0)
         {
            // Each selection adds two rectangles, one at its start and one at its end, so two
            // selections give four rectangles and sixteen doubles.
            return ToFlatArray(_owner.Document
               .Selections
               .SelectMany(s => new[] { ToPagePositionFromLayoutPosition(s.Start, caretPosition), ToPagePositionFromLayoutPosition(s.End, caretPosition) })
               .Select(ConvertToPixels)
               .Select(b => ToControlPositionFromPagePosition(b, pageBounds))
               .ToList());
         }
         else
         {
            // With an empty selection only the caret is reported, as a single rectangle run
            // through the same pixel and page conversion.
            Rectangle caretBounds = caretPosition.CalculateCaretBounds();
            return ToFlatArray(new[] { ToControlPositionFromPagePosition(ConvertToPixels(caretBounds), pageBounds) });
         }
      }

      /// <summary>
      /// Returns the whole stored range's text; maxLength is not applied.
      /// </summary>
      public string GetText(int maxLength)
      {
         return _owner.Document.GetText(_documentRange);
      }

      public IRawElementProviderSimple[] GetChildren()
      {
         // The range reports no embedded child elements.
         return new IRawElementProviderSimple[0];
      }

      #region Unimplemented members
      ITextRangeProvider ITextRangeProvider.Clone()
      {
         throw new NotSupportedException();
      }

      bool ITextRangeProvider.Compare(ITextRangeProvider range)
      {
         throw new NotSupportedException();
      }

      int ITextRangeProvider.CompareEndpoints(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
      {
         throw new NotSupportedException();
      }

      void ITextRangeProvider.ExpandToEnclosingUnit(TextUnit unit)
      {
         throw new NotSupportedException();
      }

      ITextRangeProvider ITextRangeProvider.FindAttribute(int attribute, object value, bool backward)
      {
         throw new NotSupportedException();
      }

      ITextRangeProvider ITextRangeProvider.FindText(string text, bool backward, bool ignoreCase)
      {
         throw new NotSupportedException();
      }

      object ITextRangeProvider.GetAttributeValue(int attribute)
      {
         throw new NotSupportedException();
      }

      IRawElementProviderSimple ITextRangeProvider.GetEnclosingElement()
      {
         throw new NotSupportedException();
      }

      int ITextRangeProvider.Move(TextUnit unit, int count)
      {
         throw new NotSupportedException();
      }

      int ITextRangeProvider.MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count)
      {
         throw new NotSupportedException();
      }

      void ITextRangeProvider.MoveEndpointByRange(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
      {
         throw new NotSupportedException();
      }

      void ITextRangeProvider.Select()
      {
         throw new NotSupportedException();
      }

      void ITextRangeProvider.AddToSelection()
      {
         throw new NotSupportedException();
      }

      void ITextRangeProvider.RemoveFromSelection()
      {
         throw new NotSupportedException();
      }

      void ITextRangeProvider.ScrollIntoView(bool alignToTop)
      {
         throw new NotSupportedException();
      }
      #endregion

      private static CaretPosition GetCaretPosition(RichEditView view)
      {
         // Reads the view's non-public CaretPosition through the cached PropertyInfo and casts the
         // result.
         return (CaretPosition)CaretPositionProperty.GetValue(view);
      }

      private Rectangle GetPageBounds()
      {
         // Only the first visible page's bounds are used as the origin for every rectangle.
         return _owner.ActiveView.GetVisiblePageLayoutInfos()[0].Bounds;
      }

      /// <summary>
      /// Subtracts the page client origin, e.g. a layout rectangle at (500, 300) with client bounds
      /// at (100, 50) becomes (400, 250) with its size unchanged.
      /// </summary>
      private Rectangle ToPagePositionFromLayoutPosition(DocumentPosition position, CaretPosition caretPosition)
      {
         Rectangle myRect = _owner.GetLayoutPhysicalBoundsFromPosition(position);
         Rectangle baseRect = caretPosition.PageViewInfo.ClientBounds;

         int left = myRect.Left - baseRect.Left;
         int top = myRect.Top - baseRect.Top;

         return new Rectangle(left, top, myRect.Width, myRect.Height);
      }

      /// <summary>
      /// Adds the page origin, e.g. (400, 250) with page bounds at (10, 20) becomes (410, 270).
      /// </summary>
      private static Rectangle ToControlPositionFromPagePosition(Rectangle sourceBounds, Rectangle pageBounds)
      {
         int left = sourceBounds.X + pageBounds.X;
         int top = sourceBounds.Y + pageBounds.Y;

         return new Rectangle(left, top, sourceBounds.Width, sourceBounds.Height);
      }

      /// <summary>
      /// Converts each edge separately and rebuilds width and height from the converted edges,
      /// truncating to whole pixels.
      /// </summary>
      private Rectangle ConvertToPixels(Rectangle sourceBounds)
      {
         DevExpress.Office.Layout.DocumentLayoutUnitConverter converter = _owner.DocumentModel.LayoutUnitConverter;
         float top = converter.LayoutUnitsToPixelsF(sourceBounds.Top);
         float left = converter.LayoutUnitsToPixelsF(sourceBounds.Left);
         float right = converter.LayoutUnitsToPixelsF(sourceBounds.Right);
         float bottom = converter.LayoutUnitsToPixelsF(sourceBounds.Bottom);

         return new Rectangle((int)left, (int)top, (int)(right - left), (int)(bottom - top));
      }

      private static double[] ToFlatArray(IReadOnlyList<Rectangle> rectangles)
      {
         // Four doubles per rectangle in x, y, width, height order, e.g. two rectangles give eight
         // entries.
         double[] result = new double[rectangles.Count * 4];
         for (int i = 0; i < rectangles.Count; i++)
         {
            result[4 * i] = rectangles[i].X;
            result[(4 * i) + 1] = rectangles[i].Y;
            result[(4 * i) + 2] = rectangles[i].Width;
            result[(4 * i) + 3] = rectangles[i].Height;
         }
         return result;
      }

      /// <summary>
      /// Looked up once when the type is first used and shared by every instance.
      /// </summary>
      private static PropertyInfo CaretPositionProperty { get; } = typeof(RichEditView).GetProperty("CaretPosition", BindingFlags.NonPublic | BindingFlags.Instance);
   }
}
