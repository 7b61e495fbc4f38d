using System.Collections.Generic;

using GalveRia.Common.Commands;
using GalveRia.Data.Enums;
using GalveRia.Data.Interfaces;

namespace GalveRia.Commands.Tagging;

public interface IDeleteSelectedTagsCommand : IAsyncCommand<IEnumerable<IXbrlDisplayItem>>
{
    void Execute(IReadOnlyCollection<IXbrlDisplayItem> tagDisplayItems, TagDeletionTarget tagDeletionTarget);
}
