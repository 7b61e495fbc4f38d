/*
 * Names one dimension or member by numeric id and label. The name must contain non-whitespace
 * text, while the id is not checked.
 */
using System.Diagnostics;
using EnsureThat;

namespace HFM.Data
{
	[DebuggerDisplay("{Name,nq} (id={ID})")]
	public class HfmPovInfo
	{
		public HfmPovInfo(int id, string name)
		{
			Ensure.That(name, nameof(name)).IsNotNullOrWhiteSpace();
			ID = id;
			Name = name;
		}

		public int ID { get; }
		public string Name { get; }
	}
}
