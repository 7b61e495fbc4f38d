/*
 * Marker interface: it adds no members to ITableDefinitionProcessor, only a distinct type.
 */
using Tagging.Contracts;

namespace Tagging.TableDefinitionTagging
{
    internal interface ITableDefinitionValidationProcessor : ITableDefinitionProcessor
    {
    }
}
