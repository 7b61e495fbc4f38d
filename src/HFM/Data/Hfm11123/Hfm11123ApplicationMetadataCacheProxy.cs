/*
 * Turns a whole 11123 metadata cache into IHfmApplicationMetadataCache by wrapping every dimension
 * list in interface proxies during construction. Each list goes through one of the Wrap overloads,
 * which the compiler picks by the source's element type. Accounts get account proxies, custom
 * dimensions get dimension proxies and the rest get plain item proxies. All properties are fixed
 * once the constructor finishes, so later changes to the service object are not seen.
 */
using System.Collections.Generic;
using System.Linq;
using HFMMetadata = GalveRia.HFMDataAdaptor.HFM11123WebService.HFMMetadataCache;
using HFMAccountMetadata = GalveRia.HFMDataAdaptor.HFM11123WebService.HFMAccountMetadata;
using HFM.Data.Interfaces;
using EnsureThat;
using Common.Extensions;
using HFMMetadataItem = GalveRia.HFMDataAdaptor.HFM11123WebService.HFMMetadataItem;
using HFMCustomDimension = GalveRia.HFMDataAdaptor.HFM11123WebService.HFMCustomDimension;

namespace HFM.Data.Hfm11123
{
    internal sealed class Hfm11123ApplicationMetadataCacheProxy : IHfmApplicationMetadataCache
    {
        public Hfm11123ApplicationMetadataCacheProxy(HFMMetadata instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();

            Account = Wrap(instance.Account);
            Entities = Wrap(instance.Entites);
            ICPs = Wrap(instance.ICPs);
            Periods = Wrap(instance.Periods);
            Scenarios = Wrap(instance.Scenarios);
            Values = Wrap(instance.Values);
            Views = Wrap(instance.Views);
            Years = Wrap(instance.Years);
            CustomDimensions = Wrap(instance.CustomDimensions);
            // Labels are reduced to their Name strings.
            Labels = instance.Labels
                                .Select(l => l.Name)
                                .ToReadOnly();
        }



        public IReadOnlyCollection<IHfmAccountMetadata> Account
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Entities
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> ICPs
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Periods
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Scenarios
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Values
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Views
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Years
        { get; }

        public IReadOnlyCollection<IHfmCustomDimension> CustomDimensions
        { get; }

        public IReadOnlyCollection<string> Labels
        { get; }



        /// <summary>
        /// Wraps every item at once through ToReadOnly. Select throws on a null sequence, so each
        /// service list must be present.
        /// </summary>
        private static IReadOnlyCollection<IHfmMetadataItem> Wrap(IEnumerable<HFMMetadataItem> source)
            => source.Select(x => new Hfm11123MetadataItemProxy(x))
                        .ToReadOnly();

        private static IReadOnlyCollection<IHfmAccountMetadata> Wrap(IEnumerable<HFMAccountMetadata> source)
            => source.Select(x => new Hfm11123AccountMetadataProxy(x))
                        .ToReadOnly();

        /// <summary>
        /// Custom dimensions are wrapped whole, and each proxy in turn wraps its own members.
        /// </summary>
        private static IReadOnlyCollection<IHfmCustomDimension> Wrap(IEnumerable<HFMCustomDimension> source)
            => source.Select(x => new Hfm11123CustomDimensionProxy(x))
                        .ToReadOnly();
    }
}
