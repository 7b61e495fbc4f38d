/*
 * Pairs an optional row-or-column code with an optional sheet code for one exploded cell
 * reference; the constructor throws InvalidOperationException when both are null, so at least one
 * is set.
 */
using System;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal sealed class CellExplosionInfo
    {
        public CellExplosionInfo(TableCellCodeInfo xOrYCode, TableCellCodeInfo zCode)
        {
            if (xOrYCode == null && zCode == null)
            {
                throw new InvalidOperationException("CellExplosionInfo does not have any codes.");
            }

            XorYCode = xOrYCode;
            ZCode = zCode;
        }

        public TableCellCodeInfo XorYCode { get; }
        public TableCellCodeInfo ZCode { get; }
    }
}
