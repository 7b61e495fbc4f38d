/*
 * Builds an IHfmCustomDimension from an 11124 dimension, taking its id from the id provider by
 * name and its alias from the short name. Members is the whole member tree flattened into one set
 * by GetFlatMembers.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using HFM.Data.Interfaces;
using HFMdimension = HFM.Hfm11124WebService.dimension;
using HFMdimensionMember = HFM.Hfm11124WebService.dimensionMember;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124Dimension : IHfmCustomDimension
    {
        public Hfm11124Dimension(HFMdimension instance, Hfm11124IdProvider idProvider)
        {
            // Gives -1 when the provider holds no dimension of that name.
            Id = idProvider.GetDimensionId(instance.name);
            Name = instance.name;
            Alias = instance.shortName;

            Members = GetFlatMembers(instance, idProvider);
        }


        public int Id
        { get; }

        public string Name
        { get; }

        public string Alias
        { get; }

        public IReadOnlyCollection<IHfmMetadataItem> Members
        { get; }



        /// <summary>
        /// Top-level members get their index as order and -1 as parent id. The stack is loaded in
        /// reverse of the set's enumeration order and children are pushed reversed, so members are
        /// popped first child first, depth first. A child is pushed only if the set accepted it
        /// under the proxies' equality, which keeps a repeated member from being walked twice.
        /// </summary>
        public static IReadOnlyCollection<Hfm11124MetadataItemProxy> GetFlatMembers(HFMdimension dimension, Hfm11124IdProvider idProvider)
        {
            var allMembers = new HashSet<Hfm11124MetadataItemProxy>(dimension.members.Select((m, i) => new Hfm11124MetadataItemProxy(m, i, -1, idProvider)));
            var proceedingStack = new Stack<Hfm11124MetadataItemProxy>(allMembers.Reverse());

            while (proceedingStack.Any())
            {
                var element = proceedingStack.Pop();

                var newMembers = element.GetChildren().Reverse();
                foreach (var newMember in newMembers)
                {
                    if (allMembers.Add(newMember))
                    {
                        proceedingStack.Push(newMember);
                    }
                }
            }

            return allMembers.ToReadOnly();
        }
    }
}
