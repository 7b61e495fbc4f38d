/*
 * Serializable validator kind: a set operation or an individual object operation.
 */
using System;

namespace Data
{
    [Serializable]
    public enum ValidatorType : byte
    {
        NotSet = 0,

        SetOperation,

        IndividualObjectOperation
    }
}
