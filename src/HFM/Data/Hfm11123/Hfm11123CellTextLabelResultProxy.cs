using EnsureThat;
using HFM.Data.Interfaces;

namespace HFM.Data.Hfm11123
{
	internal sealed class Hfm11123CellTextLabelResultProxy : IHfmCellTextLabelResult
	{
		public Hfm11123CellTextLabelResultProxy(GalveRia.HFMDataAdaptor.HFM11123WebService.HFMCellTextLabelResult instance)
		{
			Ensure.That(instance, nameof(instance)).IsNotNull();
			Name = instance.Name;
			Value = instance.Value;
		}

		public string Name { get; }
		public string Value { get; }
	}
}
