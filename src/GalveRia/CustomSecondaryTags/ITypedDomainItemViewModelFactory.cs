/*
 * Builds a typed domain item view model from a domain item and its parent view model.
 */
using Data;

namespace GalveRia.CustomSecondaryTags;

public interface ITypedDomainItemViewModelFactory
{
    TypedDomainItemViewModel Create(ITypedDomainItem typedDomainItem, CustomSecondaryTagsViewModel parent);
}
