/*
 * Creates report variables from XML, from a type, or from data plus a type, and makes manual ones;
 * it also serializes a report variable back to XML.
 */
using System.Collections.Generic;
using Data;

namespace Services.Contracts.ReportVariables
{
    public interface IReportVariablesFactory
    {
        /// <summary>
        /// Takes the default report variables together with the XML.
        /// </summary>
        IReportVariable FromXml (string xml, IEnumerable<IReportVariable> defaultReportVariables);

        string ToXml (IReportVariable reportVariable);

        IReportVariable CreateManualReportVariable();

        IReportVariable CreateReportVariable (ReportVariableType type);

        IReportVariable CreateReportVariable (object data, ReportVariableType type);
    }
}
