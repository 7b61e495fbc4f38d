/*
 * Stands for a value given as "empty{x}", and evaluating it evaluates its fallback x.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using EnsureThat.Hints;
    using EnsureThat;

    internal sealed class EmptyValue : ValueElementBase
    {
        public EmptyValue(IValueElement fallbackValue)
        {
            Ensure.That(fallbackValue, nameof(fallbackValue)).IsNotNull();

            FallbackValue = fallbackValue;
        }

        public IValueElement FallbackValue { get; }

        /// <summary>
        /// Delegates evaluation to the fallback, so an EmptyValue evaluates the same way its
        /// fallback does.
        /// </summary>
        public override IValueElement GetValue()
        {
            return FallbackValue.GetValue();
        }
    }
}
