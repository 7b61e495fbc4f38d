/*
 * Orders two versionable items by their nullable time stamps.
 */
using System;
using Common;


namespace RefreshLinks.Contracts
{
    public static class VersionableExtensions
    {
        public static Boolean IsNewerThan(this IVersionable first, IVersionable second)
        {
            if (first.TimeStamp != null && second.TimeStamp == null)
            {
                return true;
            }
            if (first.TimeStamp != null && second.TimeStamp != null)
            {
                return first.TimeStamp.Value > second.TimeStamp.Value;
            }
            // For example, both stamps null or only the first null gives false, first set with
            // second null gives true, and equal stamps give false.
            return false;
        }
    }
}
