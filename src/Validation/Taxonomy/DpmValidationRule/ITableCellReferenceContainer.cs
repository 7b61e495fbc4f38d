/*
 * Formula part that lists its table cell references and reports whether it needs inner explosion.
 */
using System.Collections.Generic;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface ITableCellReferenceContainer : IFormulaPart
    {
        IEnumerable<ITableCellReference> GetCellReferences();
        bool DoesRequireInnerExplosion { get;}
    }
}
