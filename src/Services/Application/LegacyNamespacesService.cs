/*
 * Rewrites old type and namespace names inside a text to their current forms by plain string
 * replacement. One fixed prefix followed by a dot is removed first. Then each pair in the static
 * table is applied in turn, and each replacement works on the result of the one before.
 */
using System.Collections.Generic;
using System.Linq;
using Services.Application.Contracts;

namespace Services.Application
{
    internal sealed class LegacyNamespacesService : ILegacyNamespacesService
    {
        /// <summary>
        /// Keys are matched by string.Replace as ordinal, case-sensitive substrings, so they also
        /// match inside longer names. Because each replacement sees the output of earlier ones, an
        /// entry that rewrites text contained in another key can stop that key from matching.
        /// </summary>
        private static readonly Dictionary<string, string> NamespacesPairs = new Dictionary<string, string>
        {
            { ":GalveRia.", ":" },
            { "GalveRia.EssbaseDataAdaptor.EssbaseDataAdaptor", "Essbase.EssbaseDataAdaptor" },
            { "GalveRia.ExcelDataAdaptor.ExcelAddressDataAdaptor", "Excel.Adaptors.ExcelAddressDataAdaptor" },
            { "GalveRia.ExcelDataAdaptor.ExcelLookupDataAdaptor", "Excel.Adaptors.ExcelLookupDataAdaptor" },
            { "GalveRia.ExcelDataAdaptor.ExcelNamedRangeDataAdaptor", "Excel.Adaptors.ExcelNamedRangeDataAdaptor" },
            { "GalveRia.HFMDataAdaptor.HFMDataAdaptor", "HFM.HFMDataAdaptor" },
            { "GalveRia.HFMDataAdaptor.HFM_11_1_2_3_DataAdaptor", "HFM.HFM_11._1._2._3.HFM_11_1_2_3_DataAdaptor" },
            { "GalveRia.Services.CalculationDataAdaptor", "Services.CalculationAdaptor.CalculationDataAdaptor" },
            { "GalveRia.Services.ManualDataAdaptor", "Services.ManualDataAdaptor" },
            { "GalveRia.Services.ReportVariableDataAdaptor", "Services.ReportVariables.ReportVariableDataAdaptor" }
        };

        public string UpdateNamespaces(string input)
        {
            // A null input makes Replace throw NullReferenceException.
            var updatedString = RemoveGalvetraPrefix(input);
            return NamespacesPairs.Aggregate(updatedString, (currentInput, pair) => currentInput.Replace(pair.Key, pair.Value));
        }

        private static string RemoveGalvetraPrefix(string input)
        {
            // Every occurrence is removed, not only a leading one.
            return input.Replace("Galvetra.", string.Empty);
        }
    }
}
