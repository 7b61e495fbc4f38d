/*
 * Serializable, byte-backed validation condition kinds: existence checks, comparisons, set
 * comparisons, logical OR, AND and NOT, and specific checks for duplicates, counts, tuples, custom
 * and DPM rules and text length.
 */
using System;

namespace Data
{
    [Serializable]
    public enum ValidationConditionType : byte
    {
        NotSet,

        MustExist,

        IfExists,

        IfNotExists,

        GreaterThan,

        LessThan,

        GreaterThanEqualTo,

        LessThanEqualTo,

        LessThanEqualToSet,

        EqualTo,

        OR,

        NotEqualToSet,

        AND,

        NOT,

        EqualToSet,

        DuplicateValue,

        Value,

        Paragraph,

        Contains,

        SubmittableTaxonomyEntry,

        TaxonomyEntryCount,

        UsedEntityCount,

        Tuple,

        CustomValidation,

        DpmValidation,

        TextTagLength
    }
}
