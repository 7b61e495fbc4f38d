/*
 * Contract for producing a filter string from one PathFilter, or from a top filter together with a
 * combined filter.
 */
namespace Services.Application
{
    using Contracts;
    using JetBrains.Annotations;
    using MoreLinq;

    [UsedImplicitly]
    internal interface IFileFilterService
    {
        string GetFilter(PathFilter filter);
        string GetFilter(PathFilter topFilter, PathFilter allFilters);
    }
}
