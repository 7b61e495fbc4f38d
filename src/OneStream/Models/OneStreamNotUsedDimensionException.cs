/*
 * A sealed, assembly-internal exception type whose only constructor takes no message, data or
 * inner exception.
 */
using System;

namespace OneStream.Models
{
    internal sealed class OneStreamNotUsedDimensionException : Exception
    {
        public OneStreamNotUsedDimensionException()
        {
        }
    }
}
