/*
 * Contract for deciding whether two domain member names count as equal.
 */
namespace Services
{
    internal interface IDomainMemberNamesComparer
    {
        bool AreEqual(string name, string otherName);
    }
}
