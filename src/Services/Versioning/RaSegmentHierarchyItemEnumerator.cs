/*
 * Walks a document's segment hierarchy depth-first from the root, yielding every container and
 * every leaf item as versionable, with each parent before its children.
 */
using System.Collections.Generic;
using Common;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;

namespace Services.Versioning
{
  public class RaSegmentHierarchyItemEnumerator : IVersionableEnumerator
  {
    public IEnumerable<IVersionable> Enumerate(IRatDocument document)
    {
      var root = document.DocumentSegments.SegmentHierarchy.Root;
      return EnumerateContainer(root);
    }

    private IEnumerable<IVersionable> EnumerateContainer(IRaSegmentItemContainer container)
    {
      // The container is yielded before its children are checked, so a container with null
      // Children is still included.
      yield return container;
      if (container.Children == null)
      {
        yield break;
      }

      foreach (var child in container.Children)
      {
        // Nested containers are walked recursively and lazily. Other children are yielded as they
        // are.
        if (child is IRaSegmentItemContainer childContainer)
        {
          foreach (var childItem in EnumerateContainer(childContainer))
          {
            yield return childItem;
          }

          continue;
        }

        yield return child;
      }
    }
  }
}
