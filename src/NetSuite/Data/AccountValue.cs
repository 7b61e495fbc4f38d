/*
 * Plain holder pairing an account identifier with its numeric balance.
 */
namespace NetSuite.Data
{
    public class AccountValue
    {
        public string Id { get; set; }
        public double Balance { get; set; }
    }
}
