/*
 * Reads the value of a tag anchor for a table cell. Unreported anchors get the type's default from
 * the empty value factory; reported ones get the anchor's string value, and numeric ones also get
 * a threshold derived from the anchor's destination scale and display decimals.
 */
using EnsureThat;
using Data;
using Services.Contracts;
using System;
using System.Globalization;

namespace Validation.Taxonomy
{
    internal sealed class TableCellValueService : ITableCellValueService
    {
        private const decimal DestinationScaleRounding = 0.5m;

        private readonly ITableCellEmptyValueFactory _cellEmptyValueFactory;
        private readonly IAnchorValuesService _anchorValuesService;

        public TableCellValueService(ITableCellEmptyValueFactory cellEmptyValueFactory, IAnchorValuesService anchorValuesService)
        {
            Ensure.That(cellEmptyValueFactory).IsNotNull();
            Ensure.That(anchorValuesService).IsNotNull();
            _cellEmptyValueFactory = cellEmptyValueFactory;
            _anchorValuesService = anchorValuesService;
        }

        public ITableCellValue GetCellValue(string anchorId, TableCellValueType type, IRatDocument document)
        {
            Ensure.That(anchorId).IsNotNullOrEmpty();
            Ensure.That(document).IsNotNull();

            if (!_anchorValuesService.IsReportedAnchor(anchorId, document))
                return GetDefaultValue(type);

            string value = _anchorValuesService.GetAnchorValue(anchorId, document);

            if (!type.IsNumeric)
                return new TableCellValue(value, type);

            return new TableCellValue(value, type, GetThreshold(anchorId, document));
        }

        public ITableCellValue GetDefaultValue(TableCellValueType type)
        {
            Ensure.That(type).IsNotNull();
            return _cellEmptyValueFactory.CreateDefaultValue(type);
        }

        /// <summary>
        /// The threshold is half of the scale base, written with invariant culture so the decimal
        /// separator is always a dot.
        /// </summary>
        private string GetThreshold(string anchorId, IRatDocument document)
        {
            var anchor = document.TagAnchors.Find(anchorId);

            decimal destinationScaleBase = GetDestinationScaleBase(anchor.Data);
            decimal threshold = DestinationScaleRounding * destinationScaleBase;

            return threshold.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Computes 10 raised to destination scale minus significant decimals: scale 3 with 0
        /// decimals gives 1000 and a threshold of 500; scale 0 with 2 decimals gives 0.01 and a
        /// threshold of 0.005.
        /// </summary>
        private decimal GetDestinationScaleBase(IGenericDataObject data)
        {
            return Convert.ToDecimal(Math.Pow(10, data.DestinationScale.Value - data.DisplayFormat.SignificantDecimals));
        }
    }
}
