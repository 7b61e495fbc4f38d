/*
 * Identified by a Guid; computes required decimals from a decimal value and a condition string,
 * and returns its scale.
 */
using System;

namespace Data
{
    public interface IVariableScaleDefinition
    {
        Guid Id { get; }
        int CalculateRequiredDecimals(decimal dataObjectValue, string conditionalValue);
        IScale GetScaleReference();
    }
}
