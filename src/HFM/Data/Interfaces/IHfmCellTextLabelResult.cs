/*
 * Name and value pair; the proxy's GetCellText returns a collection of these.
 */
namespace HFM.Data.Interfaces
{
    public interface IHfmCellTextLabelResult
    {
        string Name { get; }
        string Value { get; }
    }
}
