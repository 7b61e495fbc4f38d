/*
 * Exposes a document's mapping tables as versionable items for time stamp processing.
 */
using System.Collections.Generic;
using Common;
using Data;

namespace Services.Versioning
{
  public class MappingTableEnumerator : IVersionableEnumerator
  {
    public IEnumerable<IVersionable> Enumerate(IRatDocument document)
    {
      return document.MappingTables.Items;
    }
  }
}
