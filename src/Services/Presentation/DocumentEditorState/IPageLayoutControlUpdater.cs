/*
 * Contract with a single Update entry point, which the layout monitor calls to recompute layout
 * permissions.
 */
namespace Services.Presentation.DocumentEditorState
{
    internal interface IPageLayoutControlUpdater
    {
        void Update();
    }
}
