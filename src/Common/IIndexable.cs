/*
 * Exposes a settable integer Order, for items that keep their own position.
 */
namespace Common
{
    public interface IIndexable
    {
        int Order { get; set; }
        
    }
}
