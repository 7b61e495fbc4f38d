using System;
using System.Collections.Generic;
using Data;
using Data.DocumentSegments;

namespace Services.Tagging
{
    /// <summary>
    /// Service responsible for updating the calculations
    /// </summary>
    internal interface ICalculationsUpdateService
    {
        /// <summary>
        /// Updates the calculations throughout the document
        /// </summary>
        /// <param name="document">Document in which the calculations should be updated</param>
        /// <returns>Collection of calculation IDs that could not be updated</returns>
        IEnumerable<string> UpdateCalculations(IRatDocument document, Guid? segmentId = null);
    }
}
