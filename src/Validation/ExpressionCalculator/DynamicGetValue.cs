/*
 * Delegate that reads a value from an untyped component and returns it untyped.
 */
namespace Validation.ExpressionCalculator
{
    public delegate object DynamicGetValue(object component); 
}
