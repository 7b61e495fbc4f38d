/*
 * Exposes a document's data connections as versionable items, so their time stamps are handled
 * with the rest.
 */
using System.Collections.Generic;
using Common;
using Data;
using DataAdaptors.Common.Contracts;

namespace Services.Versioning
{
  public class GenericDataConnectionEnumerator : IVersionableEnumerator
  {
    public IEnumerable<IVersionable> Enumerate(IRatDocument document)
    {
      return document.Connections.Items;
    }
  }
}
