/*
 * Account identified by an internal id and a name, both fixed at construction, while Type stays
 * settable. ToString yields Name, so wherever the object is rendered as text, the name shows.
 */
namespace NetSuite.Data
{
    public class LoginAccount
    {
        public LoginAccount(string internalId, string name)
        {
            InternalId = internalId;
            Name = name;
        }

        public string InternalId { get; }
        public string Name { get; }
        public string Type { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
