/*
 * Marks a failed evaluation.
 */
namespace Validation.Taxonomy.FormulaParser
{
    internal sealed class ErrorValue : ValueElementBase
    {
        /// <summary>
        /// The private constructor leaves this instance as the only one, so callers test for errors
        /// by reference.
        /// </summary>
        public static readonly ErrorValue Error = new ErrorValue();

        private ErrorValue()
        {
        }
    }
}
