/*
 * Contract for creating a default StyleSheet and for moving stylesheets between a document and a
 * file path or a template document.
 */
namespace Services.Presentation.DocumentStyles
{
    using Data;

    internal interface IStylesheetLoadService
    {
        StyleSheet GetNewDefaultStylesheet();

        void ExportStylesheet(IRatDocument document, string exportPath);

        void LoadStylesheet(string stylesheetPath, IRatDocument document);

        void LoadNewStylesheet(IRatDocument template, IRatDocument document);
    }
}
