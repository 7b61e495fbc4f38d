/*
 * Removes the column and row border resize layers so table borders cannot be dragged to resize.
 */
using Telerik.Windows.Documents.UI;
using Telerik.Windows.Documents.UI.Layers;

namespace Services.Export
{
  public class NoTableResizeLayerBuilder : UILayersBuilder
  {
    protected override void BuildUILayersOverride(IUILayerContainer uiLayerContainer)
    {
      // Other default UI layers are left in place.
      uiLayerContainer.UILayers.Remove(DefaultUILayers.TableColumnBordersResizeLayer);
      uiLayerContainer.UILayers.Remove(DefaultUILayers.TableRowBordersResizeLayer);
    }
  }
}
