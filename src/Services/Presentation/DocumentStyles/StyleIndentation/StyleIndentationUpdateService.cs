/*
 * Applies one indentation value to a document by running every registered IStyleIndentationUpdater
 * in turn.
 */
namespace Services.Presentation.DocumentStyles.StyleIndentation
{
    using Data;
    using EnsureThat;

    internal sealed class StyleIndentationUpdateService : IStyleIndentationUpdateService
    {
        private readonly IStyleIndentationUpdater[] _styleIndentationUpdaters;

        public StyleIndentationUpdateService(IStyleIndentationUpdater[] styleIndentationUpdaters)
        {
            Ensure.That(styleIndentationUpdaters).IsNotNull(nameof(styleIndentationUpdaters));

            _styleIndentationUpdaters = styleIndentationUpdaters;
        }

        public void Update(float indentationValue, IRatDocument document)
        {
            Ensure.That(document).IsNotNull(nameof(document));

            // The updaters run in array order. An empty array leaves the document unchanged, and
            // an exception in one updater stops the rest.
            foreach (var updater in _styleIndentationUpdaters)
            {
                updater.Update(indentationValue, document);
            }
        }
    }
}
