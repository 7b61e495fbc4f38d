using System;
using System.Collections.Generic;
using Calculations.Contracts.Models;
using SuccincT.Options;

namespace Calculations.Contracts
{
    /// <summary>
    /// FindCalculationSection and FindCalculationNodeById throw when nothing matches; the Try
    /// variants return None instead, so use those when absence is expected.
    /// </summary>
    public interface ICalculationHierarchyRepositoryBase
    {
        /// <summary>
        ///    Gets the calculation hierarchy.
        /// </summary>
        CalculationHierarchy CalculationHierarchy { get; }

        /// <summary>
        /// Initializes the calculation hierarchy.
        /// </summary>
        /// <param name="calculationHierarchy">The calculation hierarchy.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="calculationHierarchy" /> is <c>null</c>.</exception>
        void Initialize(CalculationHierarchy calculationHierarchy);

        /// <summary>
        /// Finds the calculation section by the specified section id.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <returns><see cref="CalculationSection" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="sectionId" /> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Expected calculation section wasn't found.</exception>
        CalculationSection FindCalculationSection(string sectionId);

        /// <summary>
        /// Tries to find the calculation section by the specified section id.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <returns><see cref="Option{T}" /> of <see cref="CalculationSection" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="sectionId" /> is <c>null</c>.</exception>
        Option<CalculationSection> TryFindCalculationSection(string sectionId);

        /// <summary>
        /// Finds the calculation node with the specified calculation node id.
        /// </summary>
        /// <param name="calculationNodeId">The calculation node id.</param>
        /// <exception cref="ArgumentOutOfRangeException">Expected calculation section wasn't found.</exception>
        CalculationNode FindCalculationNodeById(Guid calculationNodeId);

        /// <summary>
        /// Tries to find the <see cref="CalculationNode"/> with the specified calculation node id.
        /// </summary>
        /// <param name="calculationNodeId">The calculation node id.</param>
        /// <returns>Instance of <see cref="Option"/>.</returns>
        Option<CalculationNode> TryFindCalculationNodeById(Guid calculationNodeId);

        /// <summary>
        /// Returns <c>true</c> if any calculation node in the specified section id matches the value.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if any calculation node in the specified section id matches the value; else <c>false</c>.</returns>
        bool DoesContainCalculationNodes(string sectionId, string value);

        /// <summary>
        /// Tries to get calculation nodes of the specified section id for the specified value.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <param name="value">The value.</param>
        /// <param name="calculationNodes">The calculation nodes.</param>
        /// <returns><see cref="bool"/>.</returns>
        bool TryGetCalculationNodes(string sectionId, string value, 
            out IReadOnlyList<CalculationNode> calculationNodes);

        /// <summary>
        /// Clears all internal collections.
        /// </summary>
        void Clear();
    }
}
