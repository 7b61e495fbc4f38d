/*
 * Holds pairs of variable name and fact value, turned into a read-only sequence when the object is
 * constructed.
 */
using System;
using System.Collections.Generic;
using Common.Extensions;
using Validation.FormulaLinkbase.Models.Values;

namespace Validation.FormulaLinkbase.Models.Assertions
{
	internal sealed class AssertionValuesCombination
	{
		public AssertionValuesCombination(IEnumerable<ValueTuple<string, FactValueBase>> variables)
		{
			Values = variables.ToReadOnly();
		}

		public IEnumerable<ValueTuple<string, FactValueBase>> Values { get; }
	}
}
