/*
 * Query handler contract with no members of its own: GetAllReferencesQuery in, read-only
 * IReference collection out.
 */
using System.Collections.Generic;
using Bookmarks.Models;
using Bookmarks.Services.CommandsAndQueries;
using Common.ServiceInfrastructure;

namespace Bookmarks.Services.Handlers
{
    internal interface IGetAllReferencesQueryHandler : IQueryHandler<GetAllReferencesQuery, IReadOnlyCollection<IReference>>
    {
    }
}
