/*
 * Turns one application's metadata response into flat, read-only member collections, all built in
 * the constructor through one shared id provider. Account members are wrapped as a tree of
 * proxies, flattened, and then entries that share an id have their parent ids merged. The other
 * fixed dimensions are flattened by Hfm11124Dimension.GetFlatMembers, custom dimensions are
 * wrapped one by one, and labels are taken from the response's cell text labels.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using HFM.Data.Interfaces;
using HFM.Hfm11124WebService;

namespace HFM.Data.Hfm11124
{
    /// <remarks>
    /// This class is read-only.
    /// </remarks>
    internal sealed class Hfm11124ApplicationMetadataCacheProxy : IHfmApplicationMetadataCache
    {
        #region Constructor

        public Hfm11124ApplicationMetadataCacheProxy(applicationMetadata instance)
        {
            // Must be assigned before the GetFlatMembers calls below, because the instance account
            // method reads this field and every member proxy registers its id with it.
            _idProvider = new Hfm11124IdProvider(instance);

            Account = GetFlatMembers(instance.account);
            Entities = Hfm11124Dimension.GetFlatMembers(instance.entity, _idProvider);
            ICPs = Hfm11124Dimension.GetFlatMembers(instance.icp, _idProvider);
            Periods = Hfm11124Dimension.GetFlatMembers(instance.period, _idProvider);
            Scenarios = Hfm11124Dimension.GetFlatMembers(instance.scenario, _idProvider);
            Values = Hfm11124Dimension.GetFlatMembers(instance.value, _idProvider);
            Views = Hfm11124Dimension.GetFlatMembers(instance.view, _idProvider);
            Years = Hfm11124Dimension.GetFlatMembers(instance.year, _idProvider);

            // dimensions
            CustomDimensions = instance.customDimensions.Select(d => new Hfm11124Dimension(d, _idProvider)).ToReadOnly();

            Labels = instance.cellTextLables.Select(l => l.label).ToReadOnly();
        }

        #endregion

        #region Private Fields

        private readonly Hfm11124IdProvider _idProvider;

        #endregion

        #region IHfmApplicationMetadataCache

        public IReadOnlyCollection<IHfmAccountMetadata> Account { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Entities { get; }

        public IReadOnlyCollection<IHfmMetadataItem> ICPs { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Periods { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Scenarios { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Values { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Views { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Years { get; }

        public IReadOnlyCollection<IHfmCustomDimension> CustomDimensions { get; }

        public IReadOnlyCollection<string> Labels { get; }

        #endregion

        #region Private Methods

        private IReadOnlyCollection<Hfm11124AccountMetadataProxy> GetFlatMembers(accountDimension dimension)
        {
            // Top-level account members get their list index as order and -1 as parent id; the
            // final ToList fixes the lazy recursive sequence once, so the proxies returned are the
            // same ones whose parent ids get merged.
            var flatItems = GetFlatAccountMembers(dimension.accountMembers
                                                      .Select((member, index) =>
                                                                  new Hfm11124AccountMetadataProxy(member,
                                                                                                   index,
                                                                                                   _idProvider,
                                                                                                   -1))
                                                      .ToList())
                                                      .ToList();

            // Runs on the fully flattened list, so duplicates in different branches of the tree
            // are found.
            AddAllParentIdsForDuplicatedAccountMembers(flatItems);

            return flatItems;
        }

        /// <summary>
        /// Lists all descendants of an item before the item itself; for example, a root A with
        /// children B and C yields B, C, A. Recursion stops at items whose GetChildren is empty.
        /// </summary>
        private static IEnumerable<Hfm11124AccountMetadataProxy> GetFlatAccountMembers(
            IReadOnlyCollection<Hfm11124AccountMetadataProxy> accountMetadataItems)
        {
            // Recursion
            return accountMetadataItems.SelectMany(i => GetFlatAccountMembers(i.GetChildren()))
                                       .Concat(accountMetadataItems);
        }

        private static void AddAllParentIdsForDuplicatedAccountMembers(
            IEnumerable<Hfm11124AccountMetadataProxy> accountMetadataItems)
        {
            // Groups by Id and keeps only groups with two or more entries.
            var duplicates =
                accountMetadataItems.GroupBy(i => i.Id)
                                    .Where(g => g.Count() > 1);

            foreach (var duplicate in duplicates)
            {
                var accountMemberList = duplicate.ToList();
                // For example, member 7 appearing once under parent 3 and once under parent 5 has
                // ParentIds [3] and [5]; both copies end with [3, 5], and Distinct drops repeated
                // parents.
                var allParentIds =
                    accountMemberList.SelectMany(m => m.ParentIds)
                                     .Distinct()
                                     .ToList();

                foreach (var accountMember in accountMemberList)
                {
                    accountMember.ReplaceParentIds(allParentIds);
                }
            }
        }

        #endregion
    }
}
