/*
 * Collects the member labels requested for one OneStream dimension and counts how often each label
 * occurs; MemberCount and Members expose only the distinct labels.
 */
using System.Collections.Generic;

namespace OneStream.Services
{
    public sealed class RequestDimension
    {
        private readonly Dictionary<string, int> _amountByMember = new Dictionary<string, int>();

        public RequestDimension(Models.OneStreamDimension dimension)
        {
            Dimension = dimension;
        }

        public int MemberCount
        {
            get
            {
                return _amountByMember.Count;
            }
        }

        public IReadOnlyCollection<string> Members
        {
            get
            {
                return _amountByMember.Keys;
            }
        }

        public Models.OneStreamDimension Dimension { get; }

        public void AddRange(IEnumerable<string> members)
        {
            foreach (string member in members)
            {
                Add(member);
            }
        }

        /// <summary>
        /// A repeated member only raises its count, so adding A, B, A stores 2 for A and leaves
        /// MemberCount at 2.
        /// </summary>
        public void Add(string member)
        {
            int amount;
            if (_amountByMember.TryGetValue(member, out amount))
            {
                _amountByMember[member] = ++amount;
            }
            else
            {
                _amountByMember.Add(member, 1);
            }
        }
    }
}
