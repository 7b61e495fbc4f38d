/*
 * Builds a copy name by appending a counter in parentheses, starting at 2, until the name is not
 * in the list.
 */
namespace Common.Helpers
{
    using System.Collections.Generic;

    public static class ItemNameHelper
    {
        public static string GetCopyName(List<string> existingNames, string itemname)
        {
            int index = 2;

            // Example: with "Doc (2)" taken, this returns "Doc (3)".
            while (existingNames.Contains(GetCurrentName(itemname, index)))
            {
                index++;
            }

            return GetCurrentName(itemname, index);
        }

        private static string GetCurrentName(string itemname, int currentIndex)
        {
            return string.Format("{0} ({1})", itemname, currentIndex);
        }
    }
}
