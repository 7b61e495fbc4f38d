using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using FlexCel.Core;

namespace Common.Helpers
{
    public static class ExcelHelper
    {
        /// <summary>
        /// Values start at 1, so default(ExcelScopeType) matches neither member.
        /// </summary>
        public enum ExcelScopeType
        {
            WorkBook = 1,
            Sheet = 2
        }

        /// <summary>
        /// Takes the index of a column and converts it to the equivalent Excel column letter(s)
        /// </summary>
        /// <param name="excelColumnIndex">The index of the column, e.g. 1, 2, 27, 1024</param>
        /// <returns>The equivalent Excel column letter(s), e.g. A, B, AA, "ALL"</returns>
        public static string GetExcelColumnName(int excelColumnIndex)
        {
            var dividend = excelColumnIndex;
            var columnName = new List<Char>();
            while (dividend > 0)
            {
                // Column letters have no zero digit, so 1 is subtracted first: 26 gives Z, not
                // "A@". For 27, modulo 0 gives 'A', then (27 - 0) / 26 = 1 gives another 'A', so
                // the result is AA.
                var modulo = (dividend - 1) % 26;
                // 65 is 'A'.
                columnName.Add(Convert.ToChar(65 + modulo));
                dividend = (dividend - modulo) / 26;
            }
            // Letters are produced least significant first.
            columnName.Reverse();
            // Zero or negative input skips the loop and returns an empty string.
            return new string(columnName.ToArray());
        }

        /// <summary>
        /// Takes the name of a column and converts it to its equivalent index. 
        /// e.g. "A" would give 1, "BJ" would give 62 and "TR" would give 512 etc.
        /// </summary>
        /// <param name="columnName">Excel column letter(s), e.g. A, BJ, TR</param>
        /// <returns>The columns index</returns>
        public static int GetExcelColumnNumber(string columnName)
        {
            int sum = 0;

            if (!string.IsNullOrEmpty(columnName))
            {
                var characters = columnName.ToUpperInvariant().ToCharArray();
                var indexFactors = characters.AsEnumerable().Reverse().ToArray();
                for (var i = 0; i < characters.Length; i++)
                {
                    // 'A' - 64 = 1; input is upper-cased first, so "bj" equals "BJ".
                    var charIndex = indexFactors[i] - 64;
                    // For "BJ": J is 10, and B is 2 * 26 = 52, giving 62.
                    var accumulator = i == 0 ? charIndex : charIndex * (int) Math.Pow(26, i);

                    sum = sum + accumulator;
                }
            }

            // Null or empty input gives 0.
            return sum;
        }

        /// <summary>
        /// A modification to FlexCel TCellAddress.RefToName
        /// </summary>
        /// <param name="column">Index of the column, e.g. 1, 2, 27, 1024</param>
        /// <param name="row">Index of the row, e.g. 1, </param>
        /// <returns>The cell's reference, a valid cell address </returns>
        public static string GetCellName(int row, int column)
        {
            return $"{TCellAddress.EncodeColumn(column)}{row}";
        }
        
        
        /// <summary>
        /// Opening files with many rows can take a long time
        /// Excel can take 60+ seconds to open a generated file before deciding to corrupt it
        /// Stipulates a max time for file opening
        /// </summary>
        public static int GetMaxTimeLimitForFileOpen()
        {
            return 300;
        }
        
    }
}
