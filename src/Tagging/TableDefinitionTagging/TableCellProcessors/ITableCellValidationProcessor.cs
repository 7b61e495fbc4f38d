/*
 * Marker interface: it adds no members to ITableCellProcessor, only a distinct type.
 */
namespace Tagging.TableDefinitionTagging.TableCellProcessors
{
	internal interface ITableCellValidationProcessor : ITableCellProcessor
	{
	}
}
