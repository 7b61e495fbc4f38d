/*
 * Carries five envelope strings that are set once in the constructor, stored unchecked (null or
 * empty pass through) and exposed read-only.
 */
namespace Data
{
    public class XmlEnvelope
    {
        /// <summary>
        /// All five parameters are strings, so passing two in the wrong order still compiles and
        /// silently stores values under the wrong properties.
        /// </summary>
        public XmlEnvelope(string domain, string email, 
                string identifierType, string identifier, string toValue)
        {
            Domain = domain;
            Email = email;
            IdentifierType = identifierType;
            Identifier = identifier;
            ToValue = toValue;
        }
        public string Domain { get; }
        public string Email { get; }
        public string IdentifierType { get; }
        public string Identifier { get; }
        public string ToValue { get; }
    }
}
