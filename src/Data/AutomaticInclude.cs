/*
 * Describes one automatic-include entry: its type, element, value, tuple placement, optional table
 * codes and a condition. Clone copies every property into a new instance; TableCodes is assigned
 * as-is, so the clone refers to the same Option value.
 */
using System;
using System.Collections.Generic;
using SuccincT.Options;
using TaxonomyParser.TaxonomyConfiguration.Enums;

namespace Data
{
	public sealed class AutomaticInclude : ICloneable
	{
		public AutomaticIncludeType Type { get; set; }

		public string UniqueID { get; set; }

		public string ElementName { get; set; }

		public string Value { get; set; }

        /// <summary>
        /// None means no table codes are given for this include.
        /// </summary>
        public Option<List<string>> TableCodes { get; set; } = Option<List<string>>.None();

		public string TupleRef { get; set; }

		public double TupleOrder { get; set; }

		public bool RawValue { get; set; }

	    public AutomaticIncludeConditionType ConditionType { get; set; }

	    public string ConditionValue { get; set; }

		public object Clone()
		{
			// Clone lists each property by hand, so a property added to the class must also be
			// added here or the clone will not carry it.
			return new AutomaticInclude
			{
				ConditionType = ConditionType,
				ConditionValue = ConditionValue,
				ElementName = ElementName,
				RawValue = RawValue,
				TupleOrder = TupleOrder,
				TupleRef = TupleRef,
				Type = Type,
				UniqueID = UniqueID,
				Value = Value,
                TableCodes = TableCodes
            };
		}
	}
}
