/*
 * Adds queries over a calculation's cell addresses. Each query looks at the result variable
 * together with the operands, so a single operand on a different row, sheet or table changes the
 * answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using MoreLinq;

namespace Calculations.Models.Extensions
{
    public static class CalculationExtensions
    {
        public static bool IsAssociatedWithVariableRowTable(this Calculation calculation)
        {
            // True only when every variable, the result included, sits on the row code "ANY ROW";
            // one operand on a fixed row makes it false.
            return calculation.DoAllCellsHaveSameCode(ca => ca.RowCode == "ANY ROW");
        }

        public static bool IsAssociatedWithMultiDimensionalTable(this Calculation calculation)
        {
            return calculation.DoAllCellsHaveSameCode(ca => ca.SheetCode == "ANY SHEET");
        }

        /// <summary>
        /// Each table code appears once, in the order first met: a result in T1 and operands in T2
        /// and T1 give T1, then T2.
        /// </summary>
        public static IEnumerable<string> GetUniqueTableCodes(this Calculation calculation)
        {
            return calculation.GetAllVariables()
                              .Select(v => v.CellAddress.TableCode)
                              .Distinct();
        }

        static bool DoAllCellsHaveSameCode(this Calculation calculation, Func<CellAddress, bool> isCodeSuitable)
        {
            return calculation.GetAllVariables()
                              .All(v => isCodeSuitable(v.CellAddress));
        }

        static IEnumerable<Variable> GetAllVariables(this Calculation calculation)
        {
            // The result variable comes before
            // the operands.
            return calculation.ResultVariable.Yield().Concat(calculation.Variables);
        }
    }
}
