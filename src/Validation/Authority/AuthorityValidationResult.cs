/*
 * Holds one outcome of an authority rule check and gives it value equality over its fields. The
 * shared Skipped instance is a placeholder that validators can return; the rule engine drops it by
 * reference, so it never reaches callers.
 */
namespace Validation.Authority
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal sealed class AuthorityValidationResult : IEquatable<AuthorityValidationResult>
    {
        public bool PassOrFail { get; set; }

        public string Category { get; set; }

        public string Message { get; set; }

        public List<string> AnchorIds { get; set; } = new List<string>();

        public string ElementName { get; set; }

        public string Expression { get; set; }

        public string EvaluationResult { get; set; }

        /// <summary>
        /// The hash uses only a subset of the fields that Equals compares (Expression and
        /// EvaluationResult are left out), so results that are equal still hash alike. Anchors go
        /// through a sorted join, so their order does not change the hash.
        /// </summary>
        public override int GetHashCode() =>
            $"{PassOrFail}{Category}{Message}{GetConsolidatedString(AnchorIds)}{ElementName}".GetHashCode();

        public override bool Equals(object obj)
        {
            return Equals(obj as AuthorityValidationResult);
        }

        public bool Equals(AuthorityValidationResult other)
        {
            return other != null && PassOrFail == other.PassOrFail && Category == other.Category && Message == other.Message && AnchorIds == other.AnchorIds && ElementName == other.ElementName && Expression == other.Expression && EvaluationResult == other.EvaluationResult;
        }

        /// <summary>
        /// Sorts a copy of the anchors and joins them with no separator, so ["b", "a"] gives "ab".
        /// An empty sequence gives an empty string.
        /// </summary>
        private string GetConsolidatedString(IEnumerable<string> anchors)
        {
            var list = anchors.ToList();
            var stringBuilder = new StringBuilder();
            if (!list.Any())
            {
                return string.Empty;
            }

            list.Sort();
            foreach (var anchor in list.ToList())
            {
                stringBuilder.Append(anchor);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Every field keeps its default value. The class does not overload ==, so the engine's !=
        /// test is a reference check: only this exact instance is filtered out, and a fresh result
        /// with all defaults is kept.
        /// </summary>
        public static readonly AuthorityValidationResult Skipped = new AuthorityValidationResult();
    }
}
