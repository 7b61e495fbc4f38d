/*
 * Names special space and dash characters and gathers fourteen dash-like characters into one set,
 * so one membership test finds any dash form.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Common.Constants
{
    [PublicAPI]
    public static class StringConstants
    {
        public const string NonBreakingSpace = "\u00A0";

        public const string FigureDash = "‒";

        private const string HyphenMinus = "-";

        private const string ArmenianHyphen = "֊";

        private const string HebrewPunctuationMaqaf = "־";

        private const string MongolianTodoSoftHyphen = "᠆";

        private const string Hyphen = "‐";

        private const string NonBreakingHyphen = "‑";

        private const string EnDash = "–";

        private const string EmDash = "—";

        private const string HorizontalBar = "―";

        private const string Minus = "−";

        private const string SmallEmDash = "﹘";

        private const string SmallHyphenMinus = "﹣";

        private const string FullWidthHyphenMinus = "－";

        /// <summary>
        /// Each entry is a one-character string, so callers must test a single character as a
        /// string, not a longer substring. Of these, only FigureDash can also be read on its own
        /// from outside the class.
        /// </summary>
        public static ISet<string> Dashes = new HashSet<string>
        {
            HyphenMinus,
            ArmenianHyphen,
            HebrewPunctuationMaqaf,
            MongolianTodoSoftHyphen,
            Hyphen,
            NonBreakingHyphen,
            FigureDash,
            EnDash,
            EmDash,
            HorizontalBar,
            Minus,
            SmallEmDash,
            SmallHyphenMinus,
            FullWidthHyphenMinus
        };
    }
}
