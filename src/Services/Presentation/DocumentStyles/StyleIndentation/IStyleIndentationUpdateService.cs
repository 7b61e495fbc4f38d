/*
 * Contract for applying an indentation value to a document's styles.
 */
namespace Services.Presentation.DocumentStyles.StyleIndentation
{
    using Data;

    internal interface IStyleIndentationUpdateService
    {
        void Update(float indentationValue, IRatDocument document);
    }
}
