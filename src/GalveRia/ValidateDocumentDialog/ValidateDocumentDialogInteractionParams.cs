/*
 * Carries the document that the validate dialog must initialise itself from when its interaction
 * is raised.
 */
using Common.Interaction;
using Data;

namespace GalveRia.ValidateDocumentDialog
{
    internal sealed class ValidateDocumentDialogInteractionParams : IInteractionParams
    {
        public ValidateDocumentDialogInteractionParams(IRatDocument document)
        {
            Document = document;
        }

        public IRatDocument Document { get; }
    }
}
