/*
 * Holds the full type names of the manual, calculation and report variable adaptors, and checks a
 * type string against them by exact, case-sensitive match.
 */
using System.Collections.Generic;

using Services.CalculationAdaptor;
using Services.ReportVariables;

namespace Services
{
    public static class InternalDataAdaptorTypes
    {
        public static bool Contains(string dataAdaptorType)
        {
            return DataAdaptorTypes.Contains(dataAdaptorType);
        }

        public static readonly string Manual = typeof(ManualDataAdaptor).FullName;
        public static readonly string Calculation = typeof(CalculationDataAdaptor).FullName;
        public static readonly string ReportVariable = typeof(ReportVariableDataAdaptor).FullName;

        /// <summary>
        /// Must stay below the three name fields, because static fields initialise in textual
        /// order; if it were moved above them it would capture nulls.
        /// </summary>
        private static readonly ISet<string> DataAdaptorTypes = new HashSet<string>
        {
            Manual,
            Calculation,
            ReportVariable
        };
    }
}
