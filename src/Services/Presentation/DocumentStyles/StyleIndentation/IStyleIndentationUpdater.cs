/*
 * Contract for one indentation rule that is applied to a document.
 */
namespace Services.Presentation.DocumentStyles.StyleIndentation
{
    using Data;

    internal interface IStyleIndentationUpdater
    {
        void Update(float indentationValue, IRatDocument document);
    }
}
