using System.Collections.Generic;
using Data;
using ValidationRules.Models;

namespace Calculations.Contracts
{
    /// <summary>
    /// Represents a converter of <see cref="Models.CalculationHierarchy"/> to <see cref="ValidationRule"/>.
    /// </summary>
    public interface ICalculationHierarchyToRulesConverter
    {
        /// <summary>
        /// Does calculations for conversion exist.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns><see cref="bool"/>.</returns>
        bool DoCalculationsForConversionExist(IRatDocument document);

        /// <summary>
        /// Returns validation rules from <see cref="Models.CalculationHierarchy"/>.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="languageCode">The language code.</param>
        /// <returns><see cref="IReadOnlyCollection{T}"/> of <see cref="ValidationRule"/>.</returns>
        IReadOnlyCollection<ValidationRule> GetFormulaLinkbaseValidationRules(IRatDocument document, string languageCode);
    }
}
