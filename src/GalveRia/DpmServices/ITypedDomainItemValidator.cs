/*
 * Checks a typed domain item against a repository and the type's existing strings, returning a
 * bool and handing text back through the ref string.
 */
using System.Collections.Generic;

using Data;
using Data.Interfaces;

namespace GalveRia.DpmServices;

public interface ITypedDomainItemValidator
{
    bool ValidateTypedDomainItem(
        ITypedDomainItemsRepository typedDomainItemsListToCheckAgainst,
        ITypedDomainItem typedDomainItem,
        IReadOnlyCollection<string> allItemsOfTypeStrings,
        ref string result);
}
