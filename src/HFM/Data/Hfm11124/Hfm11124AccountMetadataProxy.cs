/*
 * Adapts an 11124 account member to IHfmAccountMetadata, adding top custom entries and a way to
 * walk down the account tree. The base proxy receives the order, parent id and id provider.
 * TopCustoms are resolved at construction, while children are only built when GetChildren is
 * called.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using HFM.Data.Interfaces;
using static Common.Extensions.EnumerableExtensions;
using HFMcustomDimensionMember = HFM.Hfm11124WebService.customDimensionMember;
using HFMaccountMetadata = HFM.Hfm11124WebService.accountDimensionMember;
using HFMtopCustomDimensionMemberInfo = HFM.Hfm11124WebService.topCustomDimensionMember;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124AccountMetadataProxy : Hfm11124MetadataItemProxy, IHfmAccountMetadata
    {
        private readonly HFMaccountMetadata _instance;

        public Hfm11124AccountMetadataProxy(HFMaccountMetadata instance, int order, Hfm11124IdProvider idProvider, int parentId)
            : base(instance, order, parentId, idProvider)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();

            _instance = instance;

            // Each entry turns dimension and member names into numeric ids through the shared
            // provider, which gives -1 for names it cannot resolve.
            TopCustoms = instance.topCustomDimensionMembers
                .Select(t => new Hfm11124TopCustomDimensionInfo(t, idProvider))
                .ToList();
        }


        /// <summary>
        /// Builds fresh proxies on every call, each child taking its position as order and this
        /// account's Id as parent id. A null child list yields an empty list, and Cast throws if a
        /// child is not an account member.
        /// </summary>
        public IReadOnlyCollection<Hfm11124AccountMetadataProxy> GetChildren()
            => _instance.accountChildren?.Cast<HFMaccountMetadata>()
                .Select((item, index) =>
                {
                    return new Hfm11124AccountMetadataProxy(
                        item, index, IdProvider, Id);
                })
                .ToList()
            ?? new List<Hfm11124AccountMetadataProxy>();

        public IReadOnlyCollection<IHfmTopCustomDimensionInfo> TopCustoms { get; }
    }
}
