/*
 * Essbase exception built from a message alone, with no inner exception.
 */
namespace Essbase.Data.Exceptions
{
    public class EssbaseServerResolvingException : EssbaseException
    {
        public EssbaseServerResolvingException(string message)
            : base(message)
        {
        }
    }
}
