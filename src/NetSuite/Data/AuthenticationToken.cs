/*
 * Plain mutable holder for a token identifier and its secret.
 */
namespace NetSuite.Data
{
    public class AuthenticationToken
    {
        public string tokenId { get; set; }
        public string tokenSecret { get; set; }
    }
}
