/*
 * Clones XBRL tuples, which is its only operation.
 */
namespace Data.Interfaces
{
	public interface IXbrlTupleFactory
	{
		IXbrlTuple Clone(IXbrlTuple tuple);
	}
}
