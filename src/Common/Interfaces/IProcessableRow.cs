/*
 * Row exposing a string AnchorId by which it can be identified.
 */
namespace Common.Interfaces
{
    public interface IProcessableRow
    {
        string AnchorId { get; }
    }
}
