/*
 * Immutable output of VariableRowImportTemplateParser.Parse. When the sheet or its start range is
 * missing, Parse returns false, position (0,0), 0 headers, an empty dimension list and false.
 * Otherwise the values describe where the import data starts and how the headers were checked.
 * Deconstruct unpacks all five values.
 */
using System.Collections.Generic;
using Data;

namespace GalveRia.DpmServices.Models
{
    public sealed class VariableRowImportTemplateParsingResult
    {
        public VariableRowImportTemplateParsingResult(
            bool doesHeaderExist,
            CellPosition startCell,
            int headersCount,
            IReadOnlyList<TableExplicitDimensionInfo> explicitDimensions,
            bool shouldUseDimensionNames)
        {
            DoesHeaderExist = doesHeaderExist;
            StartCell = startCell;
            HeadersCount = headersCount;
            ExplicitDimensions = explicitDimensions;
            ShouldUseDimensionNames = shouldUseDimensionNames;
        }

        public bool DoesHeaderExist { get; }

        /// <summary>
        /// Cell named by the start range, or (0,0) when no valid range was found.
        /// </summary>
        public CellPosition StartCell { get; }

        /// <summary>
        /// The number of expected headers, set even when they do not match the sheet.
        /// </summary>
        public int HeadersCount { get; }

        public IReadOnlyList<TableExplicitDimensionInfo> ExplicitDimensions { get; }

        public bool ShouldUseDimensionNames { get; }

        public void Deconstruct(
            out bool doesHeaderExist,
            out CellPosition startCell,
            out int headersCount,
            out IReadOnlyList<TableExplicitDimensionInfo> explicitDimensions,
            out bool shouldUseDimensionNames)
        {
            doesHeaderExist = DoesHeaderExist;
            startCell = StartCell;
            headersCount = HeadersCount;
            explicitDimensions = ExplicitDimensions;
            shouldUseDimensionNames = ShouldUseDimensionNames;
        }
    }
}
