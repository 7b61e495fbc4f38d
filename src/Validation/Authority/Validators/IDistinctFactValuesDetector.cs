/*
 * Compares fact values across tags: it reports whether a tag collection holds distinct values, and
 * lists the tags whose value matches a given tag.
 */
using Data;
using System.Collections.Generic;

namespace Validation.Authority.Validators
{
    internal interface IDistinctFactValuesDetector
    {
        bool ContainsDistinctValues(IReadOnlyCollection<IXbrlTag> tags, IRatDocument document);
        IEnumerable<IXbrlTag> GetTagsWithSameValue(IRatDocument document, IEnumerable<IXbrlTag> tags, IXbrlTag tag);
    }
}
