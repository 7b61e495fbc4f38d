/*
 * Resolves an XbrlUnit currency from domain member references.
 */
using System.Collections.Generic;
using Data;

namespace Tagging.Units
{
	internal interface ICurrencyByMonetaryTagDetector
	{
		XbrlUnit GetCurrency(IEnumerable<BaseDomainMemberReference> domainMembers);
	}
}
