/*
 * Pairs a key string with a test that matches a table layout definition.
 */
using Data.Interfaces;

namespace Validation.Taxonomy
{
    internal interface ITableAliasResolverKey
    {
        string Key { get; }
        bool IsMatchingTable(ITableLayoutDefinition table);
    }
}
