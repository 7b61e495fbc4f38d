/*
 * Immutable role identified by an internal id and a name.
 */
namespace NetSuite.Data
{
    public class LoginRole
    {
        private LoginRole()
        { }
        public LoginRole(string internalId, string name)
        {
            InternalId = internalId;
            Name = name;
        }

        public string InternalId { get; }
        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Single shared placeholder built through the private constructor, so its InternalId, Name
        /// and ToString result are all null.
        /// </summary>
        public static LoginRole Empty { get; } = new LoginRole();
    }
}
