/*
 * Builds the Excel worksheet name for one table from its table code and the names of its Z
 * dimensions. Callers fill fixed-size slots through the two Add methods and may shorten entries
 * with the Update methods. They then read SheetName, which is recomputed on each read; when any Z
 * dimension exists, it also sets FullShortName. Slots are read from index 0 up to the combined
 * count, so names are expected to fill the lowest indices without gaps.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;

namespace Data
{
    public class DPMTableToExcelSheetInfo
    {
        private readonly string[] _zDimensionNames;
        private readonly string[] _zDimensionIndexBasedNames;
        private readonly string[] _zTypedDimensionNames;
        /// <summary>
        /// Counts calls to AddZDimensionNames, not distinct indices, so adding the same index twice
        /// counts it twice.
        /// </summary>
        private int _zDimensionNameCount;

        public DPMTableToExcelSheetInfo(string tableCode, int dimensionCount)
        {
            TableCode = tableCode;
            _zDimensionNames = new string[dimensionCount];
            _zDimensionIndexBasedNames = new string[dimensionCount];
            _zTypedDimensionNames = new string[dimensionCount];
        }

        public string TableCode { get; }

        public IReadOnlyList<string> ZTypedDimensionNames => _zTypedDimensionNames;

        public int ZTypedDimensionNameCount { get; private set; }

        public int ZDimensionCount => _zDimensionNameCount + ZTypedDimensionNameCount;

        public bool HasZTypedDimension => ZTypedDimensionNameCount > 0;

        public string SheetName => GenerateSheetName();

        public string FullShortName { get; private set; }

        /// <summary>
        /// True only when the sole Z dimension is a non-typed one; in that case the plain name is
        /// shown instead of the index-based name.
        /// </summary>
        public bool IsOldTemplateSupportRequired => ZDimensionCount == 1 && _zDimensionNameCount == 1;

        public void AddZDimensionNames(int index, string name, string indexName)
        {
            _zDimensionNameCount++;
            _zDimensionNames[index] = name;
            _zDimensionIndexBasedNames[index] = indexName;
        }

        public void AddZTypedDimensionName(int index, string name)
        {
            ZTypedDimensionNameCount++;
            _zTypedDimensionNames[index] = name;
        }

        public void UpdateSheetName(int index, string truncatedZName)
        {
            _zDimensionNames[index] = truncatedZName;
        }

        public int GetTotalZDimensionIndexedBasedValueLength()
        {
            // Slots never filled, such as those belonging to typed dimensions, stay null and add 0
            // to the total.
            return _zDimensionIndexBasedNames.Aggregate(0, (current, value) => current + (value?.Length ?? 0));
        }

        public int GetTotalNumberOfCommasInSheetName()
        {
            return ZDimensionCount - 1;
        }

        public void UpdateTypedName(int index, string truncatedZTypedName)
        {
            _zTypedDimensionNames[index] = truncatedZTypedName;
        }

        private string GenerateSheetName()
        {
            if (ZDimensionCount == 0)
            {
                return TableCode;
            }

            // Holds the joined name before the length cut below.
            FullShortName = GetFullZShortName();
            return TableCode + "(" + ReduceSheetName(FullShortName) + ")";
        }

        private string GetFullZShortName()
        {
            var result = string.Empty;
            for (var i = 0; i < ZDimensionCount; i++)
            {
                if (result.Length > 0)
                    result += ",";

                // A non-null index-based name marks a slot filled by AddZDimensionNames; otherwise
                // the typed name at the same index is used.
                if (_zDimensionIndexBasedNames[i] != null)
                {
                    result += (IsOldTemplateSupportRequired ? _zDimensionNames[i] : _zDimensionIndexBasedNames[i]);
                }
                else
                {
                    result += _zTypedDimensionNames[i];
                }
            }

            return FlexCelHelper.ReplaceInvalidCharacters(result);
        }

        private string ReduceSheetName(string shortName)
        {
            const int maxSheetNameLength = 31;
            // Leaves room for the table code and the two parentheses. For a seven-character code
            // the Z part may keep 31 - 9 = 22 characters, which gives a name of exactly 31.
            var maxLegthAdjustedForCommaAndBacket = maxSheetNameLength - (TableCode.Length + 2);

            return shortName.Length > maxLegthAdjustedForCommaAndBacket ? shortName.Substring(0, maxLegthAdjustedForCommaAndBacket) : shortName;
        }
    }
}
