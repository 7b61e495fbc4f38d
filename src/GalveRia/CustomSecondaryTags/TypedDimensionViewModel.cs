/*
 * Wraps one typed dimension for display: its label, its id, the typed domain template fetched from
 * the taxonomy service at construction, and the dimension's member view models. Members are kept
 * twice, in an observable list that gives binding order and in a dictionary keyed by the model's
 * Guid for lookups. AddMember and RemoveMember update both stores together, which keeps them in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TaxonomyData;

namespace GalveRia.CustomSecondaryTags
{
    public class TypedDimensionViewModel : Common.ViewModelInfrastructure.ViewModel
    {
        private readonly ObservableCollection<TypedDomainItemViewModel> _members = new ObservableCollection<TypedDomainItemViewModel>();

        private readonly Dictionary<Guid, TypedDomainItemViewModel> _membersByUniqueId = new Dictionary<Guid, TypedDomainItemViewModel>();

        private readonly TypedDimensionNode _typedDim;

        private Data.ITypedDomainItem _domainItemTemplate;

        public TypedDimensionViewModel(Services.Contracts.Taxonomy.ITaxonomyService taxonomyService, TypedDimensionNode typedDim, string taxonomyId)
        {
            _typedDim = typedDim;
            _domainItemTemplate = taxonomyService.GetTypedDomainDefinition(taxonomyId, _typedDim);
        }

        public string DisplayLabel
        {
            get
            {
                return _typedDim == null ? string.Empty : _typedDim.DisplayLabel;
            }
        }

        public string DimensionId
        {
            get
            {
                return _typedDim == null ? string.Empty : _typedDim.Name;
            }
        }

        public Data.ITypedDomainItem DomainItemTemplate
        {
            get
            {
                return _domainItemTemplate;
            }
        }

        public IReadOnlyList<TypedDomainItemViewModel> Members
        {
            get
            {
                return _members;
            }
        }

        public TypedDimensionNode TypedDimensionItem
        {
            get
            {
                return _typedDim;
            }
        }

        public void AddMember(TypedDomainItemViewModel member)
        {
            _members.Add(member);
            // Dictionary.Add throws on a duplicate Id, so each member's TypedDomainItem.Id must be
            // unique within the dimension; by that point the member has already been appended to
            // the list.
            _membersByUniqueId.Add(member.TypedDomainItem.Id, member);
        }

        public void RemoveMember(TypedDomainItemViewModel member)
        {
            _members.Remove(member);
            // Both removals do nothing when the member is absent.
            _membersByUniqueId.Remove(member.TypedDomainItem.Id);
        }

        public int GetIndexOfMember(TypedDomainItemViewModel member)
        {
            // Returns -1 when the member is not in the list.
            return _members.IndexOf(member);
        }

        public bool HasMember(Guid uniqueId)
        {
            return _membersByUniqueId.ContainsKey(uniqueId);
        }

        public TypedDomainItemViewModel GetMember(Guid uniqueId)
        {
            // Returns null for an unknown Guid rather than throwing.
            return _membersByUniqueId.ContainsKey(uniqueId) ? _membersByUniqueId[uniqueId] : null;
        }
    }
}
