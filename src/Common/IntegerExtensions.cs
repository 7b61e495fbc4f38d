/*
 * Converts an int to a Guid by delegating to GuidHelper.IntToGuid.
 */
using Common.Helpers;

using System;

namespace Common
{
    public static class IntegerExtensions
    {
        public static Guid ToGuid(this int value)
        {
            return GuidHelper.IntToGuid(value);
        }
    }
}
