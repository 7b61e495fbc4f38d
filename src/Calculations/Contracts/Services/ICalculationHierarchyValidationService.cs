using System.Collections.Generic;
using Data;
using Validation.Contracts;

namespace Calculations.Contracts.Services
{
    /// <summary>
    /// Represents a service for validation of a <see cref="CalculationHierarchy"/>.
    /// </summary>
    public interface ICalculationHierarchyValidationService
    {
        /// <summary>
        /// Returns calculation errors.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns><see cref="IEnumerable{T}"/> of <see cref="IValidationResult"/>.</returns>
        IEnumerable<IValidationResult> GetCalculationErrors(IRatDocument document);
    }
}
