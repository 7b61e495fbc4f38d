/*
 * Expands a single table cell reference into a sequence of formula parts.
 */
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal interface ICellReferenceExploder
    {
        IEnumerable<IFormulaPart> Explode(ITableCellReference cellReference);
    }
}
