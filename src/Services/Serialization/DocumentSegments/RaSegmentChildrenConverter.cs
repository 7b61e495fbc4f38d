/*
 * Converts the children of a segment folder between the XML model (RaSegmentFolder and
 * RaSegmentItem) and the data model (IRaSegmentItemContainer and IRaSegmentItem), in both
 * directions. Each direction sorts the children by Order and dispatches each child on its runtime
 * type to the supplied converter. Folders get the converter passed back in, so nested levels are
 * converted by recursion through it. FromContainer replaces the destination list. ToContainer
 * appends to the existing children and sets each child's Parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Data.DocumentSegments;
using EnsureThat;

namespace Services.Serialization.DocumentSegments
{
  internal sealed class RaSegmentChildrenConverter : IRaSegmentChildrenConverter
  {
    public void FromContainer(
        RaSegmentFolder dest,
        IRaSegmentItemContainer source,
        IRaSegmentSerializationConverter individualChildConverter)
    {
      Ensure.That(dest, nameof(dest)).IsNotNull();
      Ensure.That(source, nameof(source)).IsNotNull();
      Ensure.That(individualChildConverter, nameof(individualChildConverter)).IsNotNull();

      // Assigns a new list, so any children already on dest are discarded.
      dest.Children = CreateChildren(source, individualChildConverter);
    }

    public void ToContainer(
        IRaSegmentItemContainer dest,
        RaSegmentFolder source,
        IRaSegmentSerializationConverter individualChildConverter)
    {
      Ensure.That(dest, nameof(dest)).IsNotNull();
      Ensure.That(source, nameof(source)).IsNotNull();
      Ensure.That(individualChildConverter, nameof(individualChildConverter)).IsNotNull();

      // Adds to dest.Children rather than replacing it, so a container that already has children
      // ends up holding both.
      AddChildren(dest, CreateChildren(source, individualChildConverter));
    }

    private List<IRaSegmentItem> CreateChildren(RaSegmentFolder source, IRaSegmentSerializationConverter converter)
    {
      // OrderBy is a stable sort. For Order values 2, 0, 0, the two zeros keep their source order
      // and come before 2.
      return source.Children
          .OrderBy(c => c.Order)
          .Select(c => CreateChild(c, converter))
          .ToList();
    }

    private IRaSegmentItem CreateChild(RaSegmentItem segmentItem, IRaSegmentSerializationConverter converter)
    {
      // The segment check comes before the folder check. RaSegmentHierarchyRoot derives from
      // RaSegmentFolder, so it goes to ToFolder.
      if (segmentItem is RaSegment segment)
      {
        return converter.ToSegment(segment);
      }

      if (segmentItem is RaSegmentFolder folder)
      {
        return converter.ToFolder(folder, converter);
      }

      // Any other RaSegmentItem subclass stops the whole conversion.
      throw new InvalidOperationException("Unknown child type.");
    }

    private List<RaSegmentItem> CreateChildren(IRaSegmentItemContainer source, IRaSegmentSerializationConverter converter)
    {
      return source.Children
          .OrderBy(c => c.Order)
          .Select(c => CreateChild(c, converter))
          .ToList();
    }

    /// <summary>
    /// Mirror of the overload above, for the data model going out to XML.
    /// </summary>
    private RaSegmentItem CreateChild(IRaSegmentItem segmentItem, IRaSegmentSerializationConverter converter)
    {
      if (segmentItem is IRaSegment segment)
      {
        return converter.FromSegment(segment);
      }

      if (segmentItem is IRaSegmentFolder folder)
      {
        return converter.FromFolder(folder, converter);
      }

      throw new InvalidOperationException("Unknown child type.");
    }

    private void AddChildren(IRaSegmentItemContainer container, IEnumerable<IRaSegmentItem> children)
    {
      foreach (var child in children)
      {
        container.Children.Add(child);
        // Parent is set on each child so it points back to the container it was just added to.
        child.Parent = container;
      }
    }
  }
}
