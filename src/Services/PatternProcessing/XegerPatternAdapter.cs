using System.Text;

using Services.Contracts.PatternProcessing;

namespace Services.PatternProcessing
{
    /// <summary>
    /// Rewrites a schema pattern into the automaton syntax Xeger reads: the shorthand classes \d,
    /// \s and \w become explicit ranges, \n, \r and \t become the characters themselves, and the
    /// characters that are operators there (&amp; ~ # &lt; &gt; " @) are escaped.
    /// </summary>
    internal sealed class XegerPatternAdapter : IPatternAdapter
    {
        private const string OperatorCharacters = "&~#<>\"@";

        public string Adapt(string pattern)
        {
            var result = new StringBuilder();
            var isInClass = false;

            for (var i = 0; i < pattern.Length; i++)
            {
                var c = pattern[i];

                if (c == '\\' && i + 1 < pattern.Length)
                {
                    result.Append(AdaptEscape(pattern[++i], isInClass));
                    continue;
                }

                if (c == '[')
                {
                    isInClass = true;
                }
                else if (c == ']')
                {
                    isInClass = false;
                }
                else if (OperatorCharacters.IndexOf(c) >= 0)
                {
                    result.Append('\\');
                }

                result.Append(c);
            }

            return result.ToString();
        }

        private static string AdaptEscape(char escaped, bool isInClass)
        {
            string range;
            switch (escaped)
            {
                case 'd':
                    range = "0-9";
                    break;
                case 's':
                    range = " \t\n\r";
                    break;
                case 'w':
                    range = "A-Za-z0-9_";
                    break;
                case 'n':
                    return "\n";
                case 'r':
                    return "\r";
                case 't':
                    return "\t";
                default:
                    return "\\" + escaped;
            }

            return isInClass ? range : "[" + range + "]";
        }
    }
}
