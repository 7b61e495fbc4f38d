/*
 * Pairs a custom dimension with one of its members, each given as an id and a name. Both parts are
 * required, and the debugger display shows both names and ids.
 */
using System.Diagnostics;
using EnsureThat;

namespace HFM.Data
{
	[DebuggerDisplay("Dimension={Dimension.Name} (id={Dimension.ID}), Member={Member.Name} (id={Member.ID})")]
	public sealed class HfmPovCustomInfo
	{
		public HfmPovCustomInfo(HfmPovInfo dimension, HfmPovInfo member)
		{
			Ensure.That(dimension, nameof(dimension)).IsNotNull();
			Ensure.That(member, nameof(member)).IsNotNull();
			Dimension = dimension;
			Member = member;
		}

		public HfmPovInfo Dimension { get; }
		public HfmPovInfo Member { get; }
	}
}
