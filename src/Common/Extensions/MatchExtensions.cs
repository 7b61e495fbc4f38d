/*
 * Lists every capture of a named group within a single match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Common.Extensions {
    public static class MatchExtensions {
        /// <summary>
        /// A repeated group keeps every repetition. For example, (?&lt;d&gt;\d)+ on "123" gives
        /// "1", "2", "3".
        /// </summary>
        public static IReadOnlyCollection<string> GetCaptures(this Match match, string groupName)
            => match.Groups[groupName].Captures.Cast<Capture>().Select(c => c.Value).ToReadOnly();
    }
}
