/*
 * Suggests a name for a new segment item that does not clash with its future siblings. Execute
 * loads the parent container and collects its current children's names. It then chooses a base
 * name from the item type and passes both to the first-available-name service. A missing or
 * non-container parent and an unrecognised item type each throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Common.ServiceInfrastructure;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Data;
using Data.DocumentSegments;
using Services.Application.Contracts;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
    internal sealed class SuggestDefaultNameQueryHandler : ISuggestDefaultNameQueryHandler
    {
        /// <summary>
        /// These base names go to IFirstAvailableNameService, which picks a result that is not
        /// already among the sibling names.
        /// </summary>
        private const string DefaultSegmentName = "New Segment";

        private const string DefaultFolderName = "New Folder";

        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
        private readonly IFirstAvailableNameService _firstAvailableNameService;

        public SuggestDefaultNameQueryHandler(
            IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler,
            IFirstAvailableNameService firstAvailableNameService)
        {
            Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();
            Ensure.That(firstAvailableNameService, nameof(firstAvailableNameService)).IsNotNull();

            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
            _firstAvailableNameService = firstAvailableNameService;
        }

        public string Execute(SuggestDefaultNameQuery query)
        {
            Ensure.That(query, nameof(query)).IsNotNull();

            // Siblings are fetched before the default name is chosen, so a missing parent is
            // reported ahead of an unknown item type.
            IReadOnlyCollection<string> siblingNames = GetSiblings(query).Select(s => s.Name).ToReadOnly();
            string defaultName = GetDefaultName(query);

            return _firstAvailableNameService.GetFirstAvailableName(siblingNames, defaultName);
        }

        private IReadOnlyCollection<IRaSegmentItem> GetSiblings(SuggestDefaultNameQuery query)
        {
            // Cast with as, so an id naming a plain segment counts as a missing parent.
            var parent = _findSegmentHierarchyItemQueryHandler.Execute(
                new FindSegmentHierarchyItemQuery(query.DocumentId, query.ParentId)) as IRaSegmentItemContainer;

            if (parent is null)
            {
                throw new InvalidOperationException($"Item parent not found: {query.ParentId}");
            }

            // Copies the children into a new list, so the result is detached from later changes to
            // the parent's collection.
            return parent.Children.ToList();
        }

        private string GetDefaultName(SuggestDefaultNameQuery query)
        {
            // Only Segment and Folder map to a name; any other value, including an integer cast
            // outside the enum, reaches the throwing arm.
            return query.SegmentItemType switch
                   {
                       SegmentItemType.Segment => DefaultSegmentName,
                       SegmentItemType.Folder => DefaultFolderName,
                       _ => throw new InvalidOperationException("Unknown SegmentItemType")
                   };
        }
    }
}
