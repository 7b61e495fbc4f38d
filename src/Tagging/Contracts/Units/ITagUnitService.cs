/*
 * Declares unit lookups by numeric type. It returns a single unit for a type, a single unit for a
 * tag given its domain members, and a read-only set for a type picked from a supplied unit
 * collection.
 */
namespace Tagging.Contracts.Units
{
    using System.Collections.Generic;

    using Data;

    public interface ITagUnitService
    {
        XbrlUnit GetUnitForType(NumericTypeEnum numericType);

        XbrlUnit GetUnitForTag(NumericTypeEnum numericType, IEnumerable<BaseDomainMemberReference> domainMembers);

        IReadOnlyCollection<XbrlUnit> GetUnitsForType(
            NumericTypeEnum numericType,
            IReadOnlyCollection<XbrlUnit> units);
    }
}
