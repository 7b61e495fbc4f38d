namespace Data.Interfaces
{
    /// <summary>
    /// An XBRL tuple shown in the document; its facts point at it through their TupleRef.
    /// </summary>
    public interface IXbrlTuple : IXbrlDisplayItem
    {
    }
}
