/*
 * Wraps one dimension member. The constructor registers the member's id with the provider, keeps
 * only the last dotted segment of its label, and records its order and a single parent id.
 * Children are created on demand, each with its index as order and this item's Id as parent.
 * ReplaceParentIds lets a caller overwrite the parents later. Equality and hashing use only Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using HFM.Data.Interfaces;
using HFM.Hfm11124WebService;

namespace HFM.Data.Hfm11124
{
    internal class Hfm11124MetadataItemProxy : IHfmMetadataItem
    {
        #region Constructor

        public Hfm11124MetadataItemProxy(dimensionMember instance, int order, int parentId, Hfm11124IdProvider idProvider)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            Ensure.That(idProvider, nameof(idProvider)).IsNotNull();

            _instance = instance;
            IdProvider = idProvider;

            // Id is the value RegisterId returns for the service's member id, not the service id
            // itself.
            Id = idProvider.RegisterId(_instance.id);
            Label = RemoveParentLabel(instance.label);
            Description = instance.description;
            Order = order;

            // Starts with exactly one parent id; callers pass -1 for top-level members.
            ParentIds = parentId.Yield().ToList();
        }

        #endregion

        #region Private Fields

        private readonly dimensionMember _instance;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Subclasses <b>must not</b> elect to overwrite any of the important constructor properties.
        /// </summary>
        protected Hfm11124IdProvider IdProvider { get; }

        #endregion

        #region IHfmMetadataItem

        public int Id { get; }

        public string Label { get; }

        public string Description { get; }

        public int Order { get; }

        public IReadOnlyCollection<int> ParentIds { get; private set; }

        #endregion

        #region Public Methods

        public IReadOnlyCollection<Hfm11124MetadataItemProxy> GetChildren()
        {
            // Each call builds new proxies and registers their ids again; null children give an
            // empty list.
            return _instance.children?
                   .Select((item, index) => new Hfm11124MetadataItemProxy(item, index, Id, IdProvider))
                   .ToList()
                   ?? new List<Hfm11124MetadataItemProxy>();
        }

        public void ReplaceParentIds(IEnumerable<int> parentIds)
        {
            ParentIds = parentIds.ToReadOnly();
        }

        public string RemoveParentLabel(string label)
        {
            // For example, "Parent.Child" becomes "Child", and a label with no dot is returned
            // unchanged.
            return label.Split('.').Last();
        }

        #endregion

        #region Overrides

        public override bool Equals(object other)
        {
            // Returns false for null or for any other type, because a null Id never equals an int.
            return Id == (other as Hfm11124MetadataItemProxy)?.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        #endregion
    }
}
