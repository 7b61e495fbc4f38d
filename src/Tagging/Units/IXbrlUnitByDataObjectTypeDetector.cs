/*
 * Maps a numeric type to one XbrlUnit, or derives a unit collection from given units and a numeric
 * type.
 */
using System.Collections.Generic;
using Data;

namespace Tagging.Units
{
	internal interface IXbrlUnitByDataObjectTypeDetector
	{
		XbrlUnit GetXbrlUnit(NumericTypeEnum numericType);
		IReadOnlyCollection<XbrlUnit> GetXbrlUnits(IReadOnlyCollection<XbrlUnit> units, NumericTypeEnum numericType);
	}
}
