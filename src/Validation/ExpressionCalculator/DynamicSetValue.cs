/*
 * Delegate that writes a new untyped value into an untyped component object.
 */
namespace Validation.ExpressionCalculator
{
    public delegate void DynamicSetValue(object component, object newValue);
}
