using System.Collections.Generic;
using EnsureThat;
using HFM.Data.Interfaces;
using GalveRia.HFMDataAdaptor.HFM11123WebService;

namespace HFM.Data.Hfm11123
{
	internal class Hfm11123MetadataItemProxy : IHfmMetadataItem
	{
		public Hfm11123MetadataItemProxy(HFMMetadataItem instance)
		{
			Ensure.That(instance, nameof(instance)).IsNotNull();
			Description = instance.Description;
			Id = instance.Id;
			Label = instance.Label;
			Order = instance.Order;
			// The parent id array is shared with the service object, not copied.
			ParentIds = instance.ParentIds;
		}

		public int Id { get; }
		public string Label { get; }
		public string Description { get; }
		public int Order { get; }
		public IReadOnlyCollection<int> ParentIds { get; }
	}
}
