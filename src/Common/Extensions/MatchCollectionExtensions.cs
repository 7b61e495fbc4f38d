/*
 * Turns regex matches into lazy sequences of strings, taking either each whole match or one named
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Common.Extensions {
    public static class MatchCollectionExtensions {
        public static IEnumerable<string> ToEnumerable(this MatchCollection matchCollection) =>
            matchCollection.Cast<Match>().Select(match => match.Value);

        /// <summary>
        /// A group name that the pattern does not define gives an unsuccessful group, so each match
        /// yields an empty string.
        /// </summary>
        public static IEnumerable<string> ToEnumerable(this MatchCollection matchCollection, string groupName) =>
            matchCollection.Cast<Match>().Select(match => match.Groups[groupName].Value);
    }
}
