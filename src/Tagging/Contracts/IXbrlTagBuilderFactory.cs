/*
 * Creates tag builders for fixed-format or other documents, optionally with a given id.
 */
namespace Tagging.Contracts
{
    public interface IXbrlTagBuilderFactory
    {
        IXbrlTagBuilder Create(bool isFixedFormatDocument);
        IXbrlTagBuilder Create(string id, bool isFixedFormatDocument);
    }
}
