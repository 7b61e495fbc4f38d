using System.Collections.Generic;
using Common.Extensions;
using EnsureThat;

namespace Data
{
    /// <summary>
    /// Contains a reference to a choice of explicit dimensional domain members; any one of them
    /// may be reported.
    /// </summary>
    public sealed class ChoiceExplicitDomainMemberReference : BaseDomainMemberReference
    {
        public ChoiceExplicitDomainMemberReference(string dimension, IEnumerable<string> members)
            : base(dimension)
        {
            Ensure.That(members, "members").IsNotNull();

            Members = members.ToReadOnly();
        }

        public IReadOnlyCollection<string> Members { get; }
    }
}
