/*
 * Presents the values of several query parts as one read-only list, in the order the parts were
 * added. Indexing divides by the first part's size, so it maps correctly only when every part but
 * the last has that size. For example, with parts of sizes 12, 12 and 5, index 25 reads part 2,
 * item 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace Essbase.Services
{
	internal sealed class RequestResultMerger : IReadOnlyList<object>
	{
		private readonly List<IReadOnlyList<object>> _subLists = new List<IReadOnlyList<object>>();
		
		private int _subListSize = 0;

		public void Add(IReadOnlyList<object> subList)
		{
			if (_subLists.IsEmpty())
			{
				_subListSize = subList.Count;
			}

			_subLists.Add(subList);
			Count += subList.Count;
		}

		public IEnumerator<object> GetEnumerator() => _subLists.SelectMany(x => x).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public int Count { get; private set; }

		public object this[int index] => _subLists[index / _subListSize][index % _subListSize];
	}
}
