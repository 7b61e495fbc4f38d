/*
 * Copies the id, label, description, order and parent ids of a web service metadata cache item
 * into a read-only IHfmMetadataItem.
 */
using System.Collections.Generic;
using HFM.Data.Interfaces;

namespace HFM.Data.Hfm11121
{
	internal sealed class HfmMetadataCacheItemProxy : IHfmMetadataItem
	{
		public HfmMetadataCacheItemProxy(GalveRia.HFMDataAdaptor.HFMWebService.HFMMetadataCacheItem instance)
		{
			Id = instance.Id;
			Label = instance.Label;
			Description = instance.Description;
			Order = instance.Order;
			ParentIds = instance.ParentIds;
		}

		public int Id { get; }
		public string Label { get; }
		public string Description { get; }
		public int Order { get; }
		public IReadOnlyCollection<int> ParentIds { get; }
	}
}
