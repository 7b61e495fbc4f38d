/*
 * Orders strings shortest first and breaks length ties with current-culture alphabetical order.
 * For example, "b" sorts before "aa" because 1 - 2 = -1.
 */
using System;
using System.Collections.Generic;

namespace Common.Comparers
{
    public sealed class StringLengthAndAlphabetComparer : IComparer<string>
    {
        public static StringLengthAndAlphabetComparer Instance { get; } = new();

        public int Compare(string x, string y)
        {
            // Lengths are never negative, so this subtraction cannot overflow. Null arguments
            // throw here.
            int lengthComparisonResult = x.Length - y.Length;
            if (lengthComparisonResult == 0)
                return string.Compare(x, y, StringComparison.CurrentCulture);

            return lengthComparisonResult;
        }
    }
}
