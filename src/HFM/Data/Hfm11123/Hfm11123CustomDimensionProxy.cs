/*
 * Copies a 11123 custom dimension's ID, name and alias into an IHfmCustomDimension and wraps each
 * of its members in a metadata-item proxy. All of this happens at construction, so the object does
 * not change afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using HFM.Data.Interfaces;
using HFMCustomDimension = GalveRia.HFMDataAdaptor.HFM11123WebService.HFMCustomDimension;
using HFMCustomDimensionMember = GalveRia.HFMDataAdaptor.HFM11123WebService.HFMMetadataItem;

namespace HFM.Data.Hfm11123
{
    internal sealed class Hfm11123CustomDimensionProxy : IHfmCustomDimension
    {
        public Hfm11123CustomDimensionProxy(HFMCustomDimension instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();

            Id = instance.ID;
            Name = instance.Name;
            Alias = instance.Alias;
            // Members keep the service's order, and the list holds proxies rather than the service
            // items.
            Members = instance.Members.Select(m => new Hfm11123MetadataItemProxy(m))
                                      .ToList();
        }



        public int Id
        { get; }

        public string Name
        { get; }

        public string Alias
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Members
        { get; }
    }
}
