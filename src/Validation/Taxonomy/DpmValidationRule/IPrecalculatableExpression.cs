/*
 * Formula part that can be precalculated from a taxonomy ID and a document.
 */
using Data;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface IPrecalculatableExpression : IFormulaPart
    {
        void Precalculate(string taxonomyId, IRatDocument document);
    }
}
