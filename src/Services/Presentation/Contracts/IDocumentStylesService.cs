/*
 * Creates default style sheets, adds default styles and updates indentation. Also exports a
 * document's stylesheet, or loads one from a file path or a template document.
 */
using Data;

namespace Services.Presentation.Contracts
{
    public interface IDocumentStylesService
    {
        StyleSheet GetNewDefaultStylesheet();

        void UpdateIndentation(float newIndentation, IRatDocument document);

        void AddDefaultStyles(IRatDocument document);

        void ExportStylesheet(IRatDocument document, string exportPath);

        void LoadStylesheet(string stylesheetPath, IRatDocument document);

        void LoadStylesheet(IRatDocument template, IRatDocument document);
    }
}
