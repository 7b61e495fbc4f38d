/*
 * Command that deletes the tags of display items. Besides its async form, its Execute takes a
 * read-only collection and a deletion target.
 */
using System.Collections.Generic;

using Common.Commands;
using Data.Enums;
using Data.Interfaces;

namespace GalveRia.Commands.Tagging;

public interface IDeleteSelectedTagsCommand : IAsyncCommand<IEnumerable<IXbrlDisplayItem>>
{
    void Execute(IReadOnlyCollection<IXbrlDisplayItem> tagDisplayItems, TagDeletionTarget tagDeletionTarget);
}
