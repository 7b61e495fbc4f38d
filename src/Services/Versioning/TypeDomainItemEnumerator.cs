/*
 * Exposes a document's typed domain items as versionable items for time stamp processing.
 */
using System.Collections.Generic;
using Common;
using Data;

namespace Services.Versioning
{
  public class TypeDomainItemEnumerator : IVersionableEnumerator
  {
    public IEnumerable<IVersionable> Enumerate(IRatDocument document)
    {
      return document.TypedDomainItems.Items;
    }
  }
}
