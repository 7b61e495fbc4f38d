namespace Services.CalculationAdaptor
{
    using Common.Extensions;
    using Data;
    using Data.Extensions;
    using EnsureThat;
    using Services.Contracts.CalculationAdaptor;
    using Services.Contracts.ReportVariables;
    using global::Tagging.Contracts.Scales;

    /// <summary>
    /// Allows to remove a calculation data object form a document.
    /// </summary>
    internal sealed class CalculationDataObjectRemovalService : ICalculationDataObjectRemovalService
    {
        /// <summary>
        /// Service to update data object scales
        /// </summary>
        private readonly IDataObjectScalesService _dataObjectScalesService;

        /// <summary>
        /// Factory to create Report Variable.
        /// </summary>
        private readonly IReportVariablesFactory _reportVariablesFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationDataObjectRemovalService"/> class.
        /// </summary>
        /// <param name="dataObjectScalesService">Service to update data object scales.</param>
        /// <param name="reportVariablesFactory">Instance of a DI implementation of <see cref="IReportVariablesFactory"/>.</param>
        public CalculationDataObjectRemovalService(IDataObjectScalesService dataObjectScalesService, IReportVariablesFactory reportVariablesFactory)
        {
            Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();
            Ensure.That(reportVariablesFactory, nameof(reportVariablesFactory)).IsNotNull();

            _dataObjectScalesService = dataObjectScalesService;
            _reportVariablesFactory = reportVariablesFactory;
        }

        /// <inheritdoc />
        public void ReplaceCalculationWithDefaultTableAdaptor(IRatDocument document, TableDataAdaptor tableDataAdaptor, ITagAnchor tagAnchor)
        {
            // The configuration must be rewritten before the anchor and its cell are updated, so
            // both get the table adaptor data.
            UpdateTagAnchorConfiguration(document, tableDataAdaptor, tagAnchor);
            document.TagAnchors.Update(tagAnchor);
            document.TableCells.Update(document.TableCells.GetCellByAnchorRef(tagAnchor.Id));
        }

        /// <summary>
        /// Updates the tagAnchor configuration based on the target table data adaptor.
        /// </summary>
        /// <param name="document">Reference to the current document.</param>
        /// <param name="tableDataAdaptor">The data adaptor of the tag anchor.</param>
        /// <param name="tagAnchor">The reference to the tag anchor which should be updated.</param>
        private void UpdateTagAnchorConfiguration(IRatDocument document, TableDataAdaptor tableDataAdaptor, ITagAnchor tagAnchor)
        {
            // Replaces the calculation adaptor data with the table adaptor's default data object.
            // The scale is then recalculated for the new adaptor type.
            tagAnchor.Data.CopyAdaptorDataFrom(tableDataAdaptor.DefaultDataObject);
            _dataObjectScalesService.UpdateDataObjectScaleByAdaptorType(tagAnchor.Data, tagAnchor);
            // ConnectionId is written only when the adaptor has one. Otherwise any existing
            // configuration entry stays as it is.
            tableDataAdaptor.ConnectionId.MatchExec(
                ci => { tagAnchor.Data.Configuration["ConnectionId"] = ci; });

            if (tableDataAdaptor.DataAdaptorType == TableDataAdaptorType.ExcelNamedRange)
            {
                UpdateTagAnchorExcelNamedRangeConfiguration(document, tagAnchor);
            }
        }

        /// <summary>
        /// Updates the configuration of the excel named range adaptor based on the configuration of the target tagAnchor.
        /// </summary>
        /// <param name="document">Reference to the current document.</param>
        /// <param name="tagAnchor">The reference to the tag anchor which should be updated.</param>
        private void UpdateTagAnchorExcelNamedRangeConfiguration(IRatDocument document, ITagAnchor tagAnchor)
        {
            // The named range name is cleared, so the range has to be chosen again.
            tagAnchor.Data.Configuration["Name"] = string.Empty;
            var variable = _reportVariablesFactory.FromXml(tagAnchor.Data.Configuration["Prefix"], new IReportVariable[0]);

            // A prefix that cannot be read as a report variable is cleared rather than kept.
            if (variable == null)
            {
                tagAnchor.Data.Configuration["Prefix"] = string.Empty;
                return;
            }

            var targetCell = document.TableCells.GetCellByAnchorRef(tagAnchor.Id);
            // The prefix variable is reseeded from the named range value of the anchor's own table
            // cell.
            variable.Value = targetCell.GetNamedRangeValue();
            tagAnchor.Data.Configuration["Prefix"] = _reportVariablesFactory.ToXml(variable);
        }
    }
}
