/*
 * Builds placeholder values for cells that hold no data. CreateDefaultValue asks the anchor values
 * service for the fallback text for a type and wraps it in a TableCellEmptyValue that carries the
 * same type.
 */
using EnsureThat;
using Data.Enums;
using Services.Contracts;

namespace Validation.Taxonomy
{
    internal sealed class TableCellEmptyValueFactory : ITableCellEmptyValueFactory
    {
        private readonly IAnchorValuesService _anchorValuesService;

        public TableCellEmptyValueFactory(IAnchorValuesService anchorValuesService)
        {
            Ensure.That(anchorValuesService, "anchorValuesService")
                .IsNotNull();

            _anchorValuesService = anchorValuesService;
        }

        public ITableCellValue CreateDefaultValue(TableCellValueType type)
        {
            Ensure.That(type, "type")
                .IsNotNull();

            // The fallback text comes from the anchor service for both the DPM and XBRL type.
            var fallbackValue = _anchorValuesService.GetDefaultValueForType(type.DataType, type.XbrlDataType);
            // Each call returns a new instance, unlike the shared MissingInDocument marker.
            return new TableCellEmptyValue(fallbackValue, type);
        }
    }
}
