/*
 * Customizes which UI layers the Telerik rich-text editor builds. The header/footer layer is
 * dropped when the page layout control disallows changes, and the table border resize layers are
 * dropped unless drag resizing is on. When suppression is enabled, a content suppression layer
 * resolved from the Unity container is placed after the adorner layer. Both switches are plain
 * properties read during the build, so they must be set before the layers are built.
 */
using GalveRia.ContentSuppression;
using EnsureThat;
using Unity;
using Services.Presentation.Contracts;
using Telerik.Windows.Documents.UI;
using Telerik.Windows.Documents.UI.Layers;

namespace GalveRia.Tables
{
    public sealed class CustomLayersBuilder : UILayersBuilder
    {
        private readonly IDocumentEditorState _documentEditorState;
        private readonly IUnityContainer _container;
        public bool ContentSuppresionEnabled { get; set; } = true;

        public CustomLayersBuilder(IDocumentEditorState documentEditorState, IUnityContainer container)
        {
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(container, nameof(container)).IsNotNull();

            _documentEditorState = documentEditorState;
            _container = container;
        }

        public bool DragResizeEnabled { get; set; } = false;

        protected override void BuildUILayersOverride(IUILayerContainer uiLayerContainer)
        {
            if (!ShouldDisplayHeaderAndFooter())
            {
                uiLayerContainer.UILayers.Remove(DefaultUILayers.HeaderFooterLayer);
            }


            if (!DragResizeEnabled)
            {
                uiLayerContainer.UILayers.Remove(DefaultUILayers.TableColumnBordersResizeLayer);
                uiLayerContainer.UILayers.Remove(DefaultUILayers.TableRowBordersResizeLayer);
            }

            // The layer is resolved on every build, whether or not it is then added.
            var contentSuppressionLayer = _container.Resolve<ContentSuppressionLayer>();
            if (ContentSuppresionEnabled)
            {
                uiLayerContainer.UILayers.AddAfter(DefaultUILayers.AdornerLayer, contentSuppressionLayer);
            }
        }

        /// <summary>
        /// Header and footer are shown exactly when the editor state allows page layout changes.
        /// </summary>
        private bool ShouldDisplayHeaderAndFooter()
        {
            return _documentEditorState.PageLayoutControl.IsChangeAllowed;
        }
    }
}
