/*
 * Treats two qualified names as equal when they match exactly, or when their parts after the ':'
 * match and one namespace ends with the other.
 */
using System;
using System.Linq;

namespace Services
{
	internal sealed class DomainMemberNamesComparer : IDomainMemberNamesComparer
	{
		private const char NamespaceAndNameDelimiter = ':';

		public bool AreEqual(string name, string otherName) 
		{
			if (name == otherName)
			{
				return true;
			}

			var splittedName = ParseNamespaceAndName(name);
			var splittedOtherName = ParseNamespaceAndName(otherName);

			return CompareNames(splittedName.Item2, splittedOtherName.Item2) 
				&& CompareNamespaces(splittedName.Item1, splittedOtherName.Item1);
		}

		private Tuple<string, string> ParseNamespaceAndName(string fullName)
		{
			// With no delimiter, both parts are the whole string; with several, "a:b:c" gives
			// namespace "a" and name "c".
			var splittedFullName = fullName.Split(NamespaceAndNameDelimiter);
			return new Tuple<string, string>(splittedFullName.First(), splittedFullName.Last());
		}

		private bool CompareNames(string name, string otherName)
		{
			return name == otherName;
		}

		private bool CompareNamespaces(string @namespace, string otherNamespace)
		{
			// Example: "x.ns" and "ns" match because "x.ns" ends with "ns".
			return @namespace.EndsWith(otherNamespace) || otherNamespace.EndsWith(@namespace);
		}
	}
}
