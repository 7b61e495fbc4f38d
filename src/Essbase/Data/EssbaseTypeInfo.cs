/*
 * Parses a type-info string of the form prefix:connectionId#dimension, optionally followed by
 * #label and then #path. The parts become a connection id, a dimension and a MemberInfo holding
 * the label and path. Text that does not fit this form throws InvalidOperationException.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Essbase.Data
{
    [DebuggerDisplay("ess:{ConnectionId,nq}#{Dimension,nq}#{MemberValues.Label,nq}#{MemberValues.Path,nq}")]
    internal sealed class EssbaseTypeInfo
    {
        private const string ConnectionIdGroupName = "ConnectionId";
        private const string DimensionGroupName = "Dimension";
        private const string LabelGroupName = "Label";
        private const string PathGroupName = "Path";

        /// <summary>
        /// The constructor is private, so instances come only from Parse.
        /// </summary>
        private EssbaseTypeInfo(string connectionId, string dimension, MemberInfo memberValues)
        {
            ConnectionId = connectionId;
            Dimension = dimension;
            MemberValues = memberValues;
        }

        public string ConnectionId { get; }

        public string Dimension { get; }
        public MemberInfo MemberValues { get; }

        public static EssbaseTypeInfo Parse(string typeInfo)
        {
            Ensure.That(typeInfo, nameof(typeInfo)).IsNotNullOrWhiteSpace();

            var match = EssbaseTypeInfoRegex.Match(typeInfo);

            if (!match.Success)
            {
                throw new InvalidOperationException($"{nameof(typeInfo)} doesn't match Essbase type info pattern.");
            }

            // Optional groups that did not match give an empty string, never null. So
            // "ess:c1#Year" yields an empty label and path, which MemberInfo accepts.
            string connectionId = match.Groups[ConnectionIdGroupName].Value;
            string dimension = match.Groups[DimensionGroupName].Value;
            string label = match.Groups[LabelGroupName].Value;
            string path = match.Groups[PathGroupName].Value;

            return new EssbaseTypeInfo(connectionId, dimension, new MemberInfo(label, path));
        }

        /// <summary>
        /// The prefix runs up to the first colon. Each later part is non-empty text without '#',
        /// and a path is only recognised after a label. A trailing '#' as in "ess:c1#Year#" cannot
        /// match the optional groups, so the whole match fails.
        /// </summary>
        private static readonly Regex EssbaseTypeInfoRegex =
            new Regex(@"^[^:]+:"
                      + $"(?<{ConnectionIdGroupName}>[^#]+)#"
                      + $"(?<{DimensionGroupName}>[^#]+)"
                      + $"(?:#(?<{LabelGroupName}>[^#]+)"
                      + $"(?:#(?<{PathGroupName}>[^#]+))?)?"
                      + "$", RegexOptions.Compiled);
    }
}
