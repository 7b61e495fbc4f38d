/*
 * Processes a table reference against a layout definition under a validation mode, optionally
 * adding default members. Its settable flags and progress reporter configure the processor before
 * a call.
 */
using Common;
using Data.Interfaces;
using System;
using System.Collections.Generic;

namespace Tagging.Contracts
{
    public interface ITableDefinitionProcessor
    {
        bool ShouldInitialiseDataPoints { get; set; }

        bool ShouldForceDimensionalValidation { get; set; }

        IProgress<ProgressReportData> ProgressReport { get; set; }

        /// <summary>
        /// The mode and the default-member flag are passed per call, while the other settings are
        /// held on the processor.
        /// </summary>
        IEnumerable<string> ProcessTable(ITableReference tableReference, ITableLayoutDefinition tableDefinition, ValidationMode mode, bool shouldAddDefaultMembers = false);
    }
}
