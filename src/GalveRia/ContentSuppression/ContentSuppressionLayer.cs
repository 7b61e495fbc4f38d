/*
 * Draws small red arrow markers beside table cells that carry content-suppression annotations, as
 * a decoration layer over the rendered document. On each viewport update it walks the visible cell
 * layout boxes and reads every suppression annotation marker inside each cell. Row suppressions
 * get a marker to the left of the cell, vertically centred. Column suppressions get one above the
 * cell, horizontally centred. Both image brushes are static, so every marker drawn by any instance
 * shares the same two brushes.
 */
namespace GalveRia.ContentSuppression
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Common.Enums;
    using Data;
    using Telerik.Windows.Documents.Layout;
    using Telerik.Windows.Documents.UI.Layers;

    /// <summary>
    /// The class is made internal so the custom decoration layer is hidden and not visible to users.
    /// </summary>
    internal sealed class ContentSuppressionLayer : DecorationUILayerBase
    {
        /// <summary>
        /// Marker size in layout units; the placement maths below subtracts these values, so
        /// changing them also shifts the markers.
        /// </summary>
        private const int SuppressionMarkerWidth = 16;
        private const int SuppressionMarkerHeight = 16;
        
        /// <summary>
        /// Built once when the type is first used; if the pack resource cannot be resolved, the
        /// type initializer fails and the layer cannot be used at all.
        /// </summary>
        private static readonly ImageBrush RowSuppressionMarkerImageBrush = CreateImageBrush("pack://application:,,,/GalveRia.Professional;component/Images/Small/Right Red.png");
        private static readonly ImageBrush ColumnSuppressionMarkerImageBrush = CreateImageBrush("pack://application:,,,/GalveRia.Professional;component/Images/Small/Down Red.png");
        
        public override string Name => "ContentSuppressionLayer";

        public override void UpdateUIViewPortOverride(UILayerUpdateContext uiLayerUpdateContext)
        {
            foreach (var tableCellLayoutBox in uiLayerUpdateContext.GetVisibleLayoutBoxes<TableCellLayoutBox>())
            {
                // Each annotation in a cell draws its own marker, so two annotations of the same
                // type stack two rectangles at one position.
                foreach (var annotation in tableCellLayoutBox.AssociatedTableCell.EnumerateChildrenOfType<ContentSuppressionAnnotationMarker>())
                {
                    switch (annotation.SuppressionType)
                    {
                        case ContentSuppressionType.RowSuppression:
                            DrawRowSuppressionMarker(tableCellLayoutBox.ControlBoundingRectangle);
                            break;

                        case ContentSuppressionType.ColumnSuppression:
                            DrawColumnSuppressionMarker(tableCellLayoutBox.ControlBoundingRectangle);
                            break;
                        
                        default:
                            // An unrecognised suppression type aborts the whole update, leaving
                            // the remaining visible cells undecorated.
                            throw new ArgumentOutOfRangeException($"Unknown '{annotation.SuppressionType}' suppression type");
                    }
                }
            }
        }

        private static ImageBrush CreateImageBrush(string imageUri)
        {
            return new ImageBrush((ImageSource) new ImageSourceConverter().ConvertFromString(imageUri));
        }

        private void DrawRowSuppressionMarker(Telerik.Windows.Documents.Model.RectangleF cellBoundingRectangle)
        {
            var suppressionMarker = CreateSuppressionMarker(RowSuppressionMarkerImageBrush);
            // Places the marker 4 units left of the cell's left edge; for Left = 100 the marker
            // spans 80 to 96.
            Canvas.SetLeft(suppressionMarker, cellBoundingRectangle.Left - SuppressionMarkerWidth - 4.0f);
            // Centres vertically: with Top = 50 and Height = 30, top = 50 + (30 - 16) / 2 = 57.
            Canvas.SetTop(suppressionMarker, cellBoundingRectangle.Top + (cellBoundingRectangle.Height - SuppressionMarkerHeight) / 2.0f);
            AddDecorationElement(suppressionMarker);
        }

        private void DrawColumnSuppressionMarker(Telerik.Windows.Documents.Model.RectangleF cellBoundingRectangle)
        {
            var suppressionMarker = CreateSuppressionMarker(ColumnSuppressionMarkerImageBrush);
            // Centres horizontally: with Left = 100 and Width = 60, left = 100 + (60 - 16) / 2 =
            // 122.
            Canvas.SetLeft(suppressionMarker, cellBoundingRectangle.Left + (cellBoundingRectangle.Width - SuppressionMarkerWidth) / 2.0f);
            // Puts the marker 4 units above the cell; for Top = 50 it spans 30 to 46.
            Canvas.SetTop(suppressionMarker, cellBoundingRectangle.Top - SuppressionMarkerHeight - 4.0f);
            AddDecorationElement(suppressionMarker);
        }

        private static Rectangle CreateSuppressionMarker(Brush suppressionMarkerImageBrush)
        {
            // The shape is filled with the shared brush, so the image is stretched to exactly 16
            // by 16.
            return new Rectangle {Width = SuppressionMarkerWidth, Height = SuppressionMarkerHeight, Fill = suppressionMarkerImageBrush};
        }
    }
}
