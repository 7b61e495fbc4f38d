/*
 * Cloneable piece of a formula that renders as calculation text, as display names, or as display
 * values formatted for a culture.
 */
using System;
using Data;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface IFormulaPart : ICloneable
    {
        string ToCalculationString();
        string ToDisplayNameString();
        string ToDisplayValueString(string formatCulture);
    }
}
