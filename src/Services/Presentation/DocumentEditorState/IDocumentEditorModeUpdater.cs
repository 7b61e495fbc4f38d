/*
 * Contract with a single parameterless Update method, which has no inputs or result.
 */
namespace Services.Presentation.DocumentEditorState
{
    internal interface IDocumentEditorModeUpdater
    {
        void Update();
    }
}
