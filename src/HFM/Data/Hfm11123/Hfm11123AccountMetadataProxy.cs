/*
 * Adapts an account record from the 11123 web service to IHfmAccountMetadata. It reuses the base
 * metadata-item proxy for the shared fields and adds the account's top custom dimension entries.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using HFM.Data.Interfaces;
using HFMAccountMetadata = GalveRia.HFMDataAdaptor.HFM11123WebService.HFMAccountMetadata;
using TopCustomDimensionInfo = GalveRia.HFMDataAdaptor.HFM11123WebService.TopCustomDimensionInfo;

namespace HFM.Data.Hfm11123
{
    internal sealed class Hfm11123AccountMetadataProxy : Hfm11123MetadataItemProxy, IHfmAccountMetadata
    {
        public Hfm11123AccountMetadataProxy(HFMAccountMetadata instance) : base(instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();

            // Each top custom entry is wrapped once here, so the collection is a fixed snapshot
            // taken at construction.
            TopCustoms = instance.TopCustoms.Select(x => new Hfm11123TopCustomDimensionInfoProxy(x))
                                                        .ToList();
        }




        public IReadOnlyCollection<IHfmTopCustomDimensionInfo> TopCustoms
        { get; }
    }
}
